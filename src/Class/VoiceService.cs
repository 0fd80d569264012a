using System.Globalization;
using System.Speech.Synthesis;
using System.Text.RegularExpressions;

namespace QrDisplayPaymentGateway.Class
{
    /// <summary>
    /// Speaks a prompt, or the amount, on this machine.
    /// </summary>
    public class VoiceService
    {
        /// <summary>
        /// Speaks the text on the default audio device without waiting. An amount is spoken inside
        /// the qrVoice prompt, in place of its amount placeholder.
        /// </summary>
        public void speechAsyncGenerate(string text, bool isAmount)
        {
            if (isAmount)
            {
                text = Regex.Replace(Global.f.qrVoice, Properties.Resources.SPARROW_VAR, text, RegexOptions.IgnoreCase);
            }
            SpeechSynthesizer synthesizer = new SpeechSynthesizer();
            synthesizer.SelectVoiceByHints(VoiceGender.NotSet, VoiceAge.NotSet, 0, new CultureInfo(Global.f.voicelang.Trim()));
            synthesizer.SetOutputToDefaultAudioDevice();
            synthesizer.SpeakAsync(text);
        }
    }
}
