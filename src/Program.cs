/*
 * Boots the display. Start builds the shared MainModule settings object in Global.f and fills it
 * through its Read methods. It then passes the serial port settings to MySerialCore and MySerial
 * and creates four MainForm windows. Main sets the Windows Forms rendering defaults first and runs
 * Start. It then starts the WebSocketProcessor link when AppConfig\WsConfig.dat turns it on, and
 * finally runs Global.mainform as the message loop. Start has to finish before Application.Run,
 * because Global.mainform is only created inside Start.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using QrDisplayPaymentGateway.Class;

namespace QrDisplayPaymentGateway
{
    public static class Program
    {
        [STAThread]
        static void Main()
        {
            // Both calls have to come before any window exists, and Start creates the forms;
            // SetCompatibleTextRenderingDefault throws once a window has been created.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Start();
            // The Central TMS link saved as active in its window starts with the program.
            string[] ws = File.Exists(Application.StartupPath + "\\AppConfig\\WsConfig.dat") ? File.ReadAllLines(Application.StartupPath + "\\AppConfig\\WsConfig.dat") : new string[0];
            // A missing file gives an empty array, so nothing starts. The fourth line (index 3) is
            // the on switch, compared trimmed and case-insensitively, while the first, second,
            // third and fifth lines are passed on. For example, a five-line file whose fourth line
            // is " True " starts the link, and a four-line file never does.
            if (ws.Length >= 5 && ws[3].Trim().ToLower() == "true")
            {
                WebSocketProcessor.start(ws[0], ws[1], ws[2], ws[4]);
            }
            // Application.Run returns when this form closes; the other three MainForm instances
            // created in Start do not keep the loop alive.
            Application.Run(Global.mainform);
        }

        /// <summary>
        /// Creates the settings module, loads every setting (writing the default files that are
        /// missing) and creates the windows.
        /// </summary>
        public static void Start()
        {
            Directory.CreateDirectory(Path.Combine(Application.StartupPath, "storage"));
            MainModule f = new MainModule();
            // Set before any Read call and before ApplySerialPort, which takes the module from
            // Global.f rather than from this local.
            Global.f = f;
            f.enc = Encoding.UTF8;
            // Aes.Create makes a random key and IV, so the encryptor and decryptor share them only
            // for this run; anything encrypted with them cannot be decrypted after the program
            // starts again.
            Aes aes = Aes.Create();
            f.encryptor = aes.CreateEncryptor();
            f.decryptor = aes.CreateDecryptor();
            f.Readcolorr(); f.Readcolorg(); f.Readcolorb(); f.ReadwifijpgApi(); f.ReadwifijpgApi1(); f.ReadaudioDriver();
            f.ReadAmazon(); f.ReadSabPaisaUrl(); f.ReadKiosk(); f.ReadRazorpay(); f.ReadchunkSize(); f.Readdelayinmillisecond();
            f.Readonstatuslog(); f.Readonamazonlog(); f.Readonwebhooklog(); f.Readonqrlog(); f.ReadonSuccess1();
            f.Readuseamazonbackground(); f.ReadonWelcome1(); f.ReadonFail1(); f.ReadonPending1(); f.ReadonSuccess(); f.ReadonFail();
            f.Readpaytm(); f.Readpaysharp(); f.Readpayg(); f.Readpaymentgateway(); f.Readmenus(); f.ReadAdvertisement();
            f.Readqrmenus(); f.ReadQrReadIsAmount(); f.ReadonPending(); f.ReadFindAndSelectVpaInSS(); f.ReadOfflineocr();
            f.Readofflineqrcode(); f.ReadSleepTime(); f.Readautosetwelcometime(); f.Readautosetwelcometime1(); f.ReadadvertisementTime();
            f.ReadAmountstring(); f.ReadAmountstringseperator(); f.ReadAmountCashstring(); f.ReadAmountCashstringseperator();
            f.ReadWelcomestringseperator(); f.ReadWelcomestring(); f.ReadSuccessstringseperator(); f.ReadSuccessstring();
            f.ReadDisplayType(); f.Readmqtttopic(); f.Readmqttpassword(); f.Readmqttusername(); f.Readmqttport(); f.Readmqttdomain();
            f.ReadWelcomeText(); f.ReadCompanyName(); f.ReadShopName(); f.ReadAndroidApi(); f.Readqrreadapi(); f.ReadOcrUrl();
            f.ReadCrop1(); f.ReadCrop(); f.ReadOcrGrammer(); f.ReadSendType(); f.ReadGrammar(); f.ReadMp3Config(); f.Readtexttomp3();
            f.Readtexttomp3api(); f.Readsavewav(); f.Readsavemp3(); f.Readusemp3api(); f.Readplayaudio(); f.Readmp3astext();
            f.Readvoicelang(); f.ReadvoicelangList(); f.ReadqrVoice(); f.ReadallowVoiceGenerate(); f.ReadstatusCheck(); f.ReadonManuallyPaymentGateway();
            f.ReadonqrreadisamountPaymentGateway(); f.ReadonqrreadPaymentGateway(); f.ReadonssPaymentGateway(); f.ReadStatusTime();
            f.ReadCashfreesoftpos(); f.Readimagesize(); f.Readmp3size();
            f.ReadSerialOptions(); ApplySerialPort();
            Global.mainform = new MainForm();
            Global.busy21 = new MainForm();
            Global.busy21Cash = new MainForm();
            Global.petPooja = new MainForm();
        }

        /// <summary>Loads the display's serial port and baud rate and hands them to both port classes.</summary>
        public static void ApplySerialPort()
        {
            MainModule f = Global.f;
            f.ReadSerialPort();
            MySerialCore.GetSettings(f.serialPortName, f.serialBaudRate, false);
            MySerial.GetSettings(f.serialPortName, f.serialBaudRate);
        }
    }
}
