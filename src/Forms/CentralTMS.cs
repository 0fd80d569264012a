/*
 * Lets an operator set up, start and stop a WebSocket connection held by the static
 * WebSocketProcessor, and watch its status and log. On load the form fills its fields from a
 * five-line config file under AppConfig and uses a built-in default URL if none was read. Start
 * checks four fields, rewrites that file, then calls WebSocketProcessor.start. Two UI timers poll
 * the processor's shared static state: the 2-second one sets buttons, status text and indicator,
 * and the 1-second one copies the log unless Stop Refresh is checked. Closing the form stops the
 * timers but does not call Stop.
 */
using QrDisplayPaymentGateway.Class;
using QrDisplayPaymentGateway.Properties;
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;

namespace QrDisplayPaymentGateway.Forms
{
	public class CentralTMS : Form
	{
		/// <summary>
		/// Mirrors checkBox2; while true, timer2_Tick leaves txtRgOffLog unchanged.
		/// </summary>
		private bool stoprefresh;

		private IContainer components;

		internal TextBox txtRgOffLog;

		internal Button btnRgOffClrLog;

		internal Label Label244;

		internal GroupBox GroupBox64;

		internal Label LblRgOffStatus;

		internal PictureBox PicRgOff;

		internal TextBox txtRgOffUser;

		internal Label Label243;

		internal Button btnRgOffStop;

		internal Button btnRgOffStart;

		internal TextBox txtRgOffUrl;

		internal TextBox txtRgOffKey;

		internal Label Label245;

		public System.Windows.Forms.Timer timer1;

		public System.Windows.Forms.Timer timer2;

		private CheckBox checkBox1;

		internal TextBox textBox1;

		internal Label label1;

		private CheckBox checkBox2;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public CentralTMS()
		{
			this.InitializeComponent();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void btnRgOffStart_Click(object sender, EventArgs e)
		{
			try
			{
				// Fields are checked in the order URL, user, key, device, and only the first blank
				// one gets focus and a message.
				if (!string.IsNullOrWhiteSpace(this.txtRgOffUrl.Text.ToString()))
				{
					if (!string.IsNullOrWhiteSpace(this.txtRgOffUser.Text.ToString()))
					{
						if (!string.IsNullOrWhiteSpace(this.txtRgOffKey.Text.ToString()))
						{
							if (!string.IsNullOrWhiteSpace(this.textBox1.Text.ToString()))
							{
								try
								{
									GlobalStatic.CreateDirectory(Application.StartupPath + "\\AppConfig");
									// Line order is the format CentralTMS_Load reads back: URL,
									// user, key, checkBox1 as "True"/"False", device. A failed
									// write is ignored and start still runs.
									File.WriteAllLines(Application.StartupPath + "\\AppConfig\\WsConfig.dat", new string[5]
									{
										this.txtRgOffUrl.Text.ToString().Trim(),
										this.txtRgOffUser.Text.ToString().Trim(),
										this.txtRgOffKey.Text.ToString().Trim(),
										this.checkBox1.Checked.ToString().Trim(),
										this.textBox1.Text.ToString().Trim()
									});
								}
								catch
								{
								}
								QrDisplayPaymentGateway.Class.WebSocketProcessor.start(this.txtRgOffUrl.Text.ToString().Trim(), this.txtRgOffUser.Text.ToString().Trim(), this.txtRgOffKey.Text.ToString().Trim(), this.textBox1.Text.ToString().Trim());
								// Buttons switch here only if the connection is already open when
								// start returns. Otherwise timer1 updates them on its next tick.
								if (QrDisplayPaymentGateway.Class.WebSocketProcessor.IsOpen)
								{
									this.btnRgOffStart.Enabled = false;
									this.btnRgOffStop.Enabled = true;
								}
							}
							else
							{
								this.textBox1.Focus();
								MessageBox.Show("Please Enter the Device Name.");
							}
						}
						else
						{
							this.txtRgOffKey.Focus();
							MessageBox.Show("Please Enter the Key.");
						}
					}
					else
					{
						this.txtRgOffUser.Focus();
						MessageBox.Show("Please Enter the User.");
					}
				}
				else
				{
					this.txtRgOffUrl.Focus();
					MessageBox.Show("Please Enter the valid URL.");
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CentralTMS_Load(object sender, EventArgs e)
		{
			try
			{
				try
				{
					// Each field has its own try, so a three-line file still fills URL, user and
					// key and leaves the rest as they are. A missing file skips all five.
					string[] lines = File.ReadAllLines(Application.StartupPath + "\\AppConfig\\WsConfig.dat");
					try
					{
						this.txtRgOffUrl.Text = lines[0].Trim();
					}
					catch
					{
					}
					try
					{
						this.txtRgOffUser.Text = lines[1].Trim();
					}
					catch
					{
					}
					try
					{
						this.txtRgOffKey.Text = lines[2].Trim();
					}
					catch
					{
					}
					try
					{
						// Convert.ToBoolean parses the "True"/"False" text the Start handler
						// writes. Any other text throws, which leaves the box unchanged.
						this.checkBox1.Checked = Convert.ToBoolean(lines[3].Trim());
					}
					catch
					{
					}
					try
					{
						this.textBox1.Text = lines[4].Trim();
					}
					catch
					{
					}
				}
				catch
				{
				}
				// Applies when the file was missing or its first line was blank.
				if (string.IsNullOrWhiteSpace(this.txtRgOffUrl.Text.ToString()))
				{
					this.txtRgOffUrl.Text = "wss://paygateway.example/socket.ashx";
				}
				if (QrDisplayPaymentGateway.Class.WebSocketProcessor.IsOpen)
				{
					this.btnRgOffStart.Enabled = false;
					this.btnRgOffStop.Enabled = true;
				}
				else
				{
					this.btnRgOffStart.Enabled = true;
					this.btnRgOffStop.Enabled = false;
				}
				// Syncs buttons and status once before the timers start, so the form is correct
				// before the first tick.
				this.LblRgOffStatus.Text = QrDisplayPaymentGateway.Class.WebSocketProcessor.ConnectedStatus.ToString();
				this.timer1.Start();
				this.timer2.Start();
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void timer1_Tick(object sender, EventArgs e)
		{
			try
			{
				if (QrDisplayPaymentGateway.Class.WebSocketProcessor.IsOpen)
				{
					this.btnRgOffStart.Enabled = false;
					this.btnRgOffStop.Enabled = true;
				}
				else
				{
					this.btnRgOffStart.Enabled = true;
					this.btnRgOffStop.Enabled = false;
				}
				this.LblRgOffStatus.Text = QrDisplayPaymentGateway.Class.WebSocketProcessor.ConnectedStatus.ToString();
				// Buttons follow IsOpen, but the indicator image follows IsConnected, so the two
				// can disagree.
				if (QrDisplayPaymentGateway.Class.WebSocketProcessor.IsConnected)
				{
					this.PicRgOff.Image = Resources.Green;
				}
				else
				{
					this.PicRgOff.Image = Resources.Red;
				}
			}
			catch
			{
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CentralTMS_FormClosing(object sender, FormClosingEventArgs e)
		{
			try
			{
				// Only the timers are stopped. The connection stays in whatever state it is in.
				this.timer1.Stop();
			}
			catch (ThreadAbortException)
			{
			}
			catch (Exception)
			{
			}
			try
			{
				this.timer2.Stop();
			}
			catch (ThreadAbortException)
			{
			}
			catch (Exception)
			{
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void timer2_Tick(object sender, EventArgs e)
		{
			try
			{
				if (!this.stoprefresh)
				{
					// Keeps the first 8000 characters and writes them back to the shared static
					// log, so the rest is dropped for every reader. For example, a 9500-character
					// log becomes 8000.
					if (QrDisplayPaymentGateway.Class.WebSocketProcessor.RgOffline_Log.Length > 8000)
					{
						QrDisplayPaymentGateway.Class.WebSocketProcessor.RgOffline_Log = QrDisplayPaymentGateway.Class.WebSocketProcessor.RgOffline_Log.Substring(0, 8000);
					}
					this.txtRgOffLog.Text = QrDisplayPaymentGateway.Class.WebSocketProcessor.RgOffline_Log;
				}
			}
			catch
			{
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void btnRgOffStop_Click(object sender, EventArgs e)
		{
			try
			{
				// Buttons are not changed here, and timer1 shows the stopped state within 2
				// seconds.
				QrDisplayPaymentGateway.Class.WebSocketProcessor.Stop();
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void btnRgOffClrLog_Click(object sender, EventArgs e)
		{
			try
			{
				// Empties the shared log. The textbox shows this on the next timer2 tick unless
				// Stop Refresh is checked.
				QrDisplayPaymentGateway.Class.WebSocketProcessor.RgOffline_Log = "";
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void checkBox2_CheckedChanged(object sender, EventArgs e)
		{
			this.stoprefresh = this.checkBox2.Checked;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void Dispose(bool disposing)
		{
			// Both timers were created with this.components, so disposing it also disposes them.
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.txtRgOffLog = new System.Windows.Forms.TextBox();
			this.btnRgOffClrLog = new System.Windows.Forms.Button();
			this.Label244 = new System.Windows.Forms.Label();
			this.GroupBox64 = new System.Windows.Forms.GroupBox();
			this.LblRgOffStatus = new System.Windows.Forms.Label();
			this.PicRgOff = new System.Windows.Forms.PictureBox();
			this.txtRgOffUser = new System.Windows.Forms.TextBox();
			this.Label243 = new System.Windows.Forms.Label();
			this.btnRgOffStop = new System.Windows.Forms.Button();
			this.txtRgOffUrl = new System.Windows.Forms.TextBox();
			this.txtRgOffKey = new System.Windows.Forms.TextBox();
			this.Label245 = new System.Windows.Forms.Label();
			this.btnRgOffStart = new System.Windows.Forms.Button();
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			this.timer2 = new System.Windows.Forms.Timer(this.components);
			this.checkBox1 = new System.Windows.Forms.CheckBox();
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.checkBox2 = new System.Windows.Forms.CheckBox();
			this.GroupBox64.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)this.PicRgOff).BeginInit();
			base.SuspendLayout();
			this.txtRgOffLog.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f);
			this.txtRgOffLog.Location = new System.Drawing.Point(13, 161);
			this.txtRgOffLog.Multiline = true;
			this.txtRgOffLog.Name = "txtRgOffLog";
			this.txtRgOffLog.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txtRgOffLog.Size = new System.Drawing.Size(718, 231);
			this.txtRgOffLog.TabIndex = 8;
			this.btnRgOffClrLog.Location = new System.Drawing.Point(656, 107);
			this.btnRgOffClrLog.Name = "btnRgOffClrLog";
			this.btnRgOffClrLog.Size = new System.Drawing.Size(75, 23);
			this.btnRgOffClrLog.TabIndex = 7;
			this.btnRgOffClrLog.Text = "Clear";
			this.btnRgOffClrLog.UseVisualStyleBackColor = true;
			this.btnRgOffClrLog.Click += new System.EventHandler(btnRgOffClrLog_Click);
			this.Label244.AutoSize = true;
			this.Label244.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Bold);
			this.Label244.Location = new System.Drawing.Point(69, 14);
			this.Label244.Name = "Label244";
			this.Label244.Size = new System.Drawing.Size(59, 13);
			this.Label244.TabIndex = 232;
			this.Label244.Text = "WS Status";
			this.GroupBox64.Controls.Add(this.LblRgOffStatus);
			this.GroupBox64.Controls.Add(this.PicRgOff);
			this.GroupBox64.Location = new System.Drawing.Point(438, 58);
			this.GroupBox64.Name = "GroupBox64";
			this.GroupBox64.Size = new System.Drawing.Size(289, 47);
			this.GroupBox64.TabIndex = 231;
			this.GroupBox64.TabStop = false;
			this.GroupBox64.Text = "Status";
			this.LblRgOffStatus.AutoSize = true;
			this.LblRgOffStatus.Location = new System.Drawing.Point(60, 22);
			this.LblRgOffStatus.Name = "LblRgOffStatus";
			this.LblRgOffStatus.Size = new System.Drawing.Size(16, 13);
			this.LblRgOffStatus.TabIndex = 21;
			this.LblRgOffStatus.Text = "--";
			this.PicRgOff.Image = QrDisplayPaymentGateway.Properties.Resources.Red;
			this.PicRgOff.Location = new System.Drawing.Point(11, 14);
			this.PicRgOff.Name = "PicRgOff";
			this.PicRgOff.Size = new System.Drawing.Size(24, 27);
			this.PicRgOff.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.PicRgOff.TabIndex = 20;
			this.PicRgOff.TabStop = false;
			this.txtRgOffUser.Location = new System.Drawing.Point(131, 40);
			this.txtRgOffUser.Name = "txtRgOffUser";
			this.txtRgOffUser.Size = new System.Drawing.Size(279, 20);
			this.txtRgOffUser.TabIndex = 1;
			this.Label243.AutoSize = true;
			this.Label243.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Bold);
			this.Label243.Location = new System.Drawing.Point(12, 43);
			this.Label243.Name = "Label243";
			this.Label243.Size = new System.Drawing.Size(116, 13);
			this.Label243.TabIndex = 230;
			this.Label243.Text = "WS User Name (ID)";
			this.btnRgOffStop.Enabled = false;
			this.btnRgOffStop.Image = QrDisplayPaymentGateway.Properties.Resources.stop;
			this.btnRgOffStop.Location = new System.Drawing.Point(498, 6);
			this.btnRgOffStop.Name = "btnRgOffStop";
			this.btnRgOffStop.Size = new System.Drawing.Size(44, 23);
			this.btnRgOffStop.TabIndex = 6;
			this.btnRgOffStop.UseVisualStyleBackColor = true;
			this.btnRgOffStop.Click += new System.EventHandler(btnRgOffStop_Click);
			this.txtRgOffUrl.Location = new System.Drawing.Point(131, 10);
			this.txtRgOffUrl.Name = "txtRgOffUrl";
			this.txtRgOffUrl.Size = new System.Drawing.Size(279, 20);
			this.txtRgOffUrl.TabIndex = 0;
			this.txtRgOffKey.Location = new System.Drawing.Point(131, 70);
			this.txtRgOffKey.Name = "txtRgOffKey";
			this.txtRgOffKey.Size = new System.Drawing.Size(279, 20);
			this.txtRgOffKey.TabIndex = 2;
			this.Label245.AutoSize = true;
			this.Label245.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Bold);
			this.Label245.Location = new System.Drawing.Point(62, 71);
			this.Label245.Name = "Label245";
			this.Label245.Size = new System.Drawing.Size(66, 13);
			this.Label245.TabIndex = 229;
			this.Label245.Text = "WS API Key";
			this.btnRgOffStart.Image = QrDisplayPaymentGateway.Properties.Resources.start;
			this.btnRgOffStart.Location = new System.Drawing.Point(438, 6);
			this.btnRgOffStart.Name = "btnRgOffStart";
			this.btnRgOffStart.Size = new System.Drawing.Size(44, 23);
			this.btnRgOffStart.TabIndex = 5;
			this.btnRgOffStart.UseVisualStyleBackColor = true;
			this.btnRgOffStart.Click += new System.EventHandler(btnRgOffStart_Click);
			this.timer1.Interval = 2000;
			this.timer1.Tick += new System.EventHandler(timer1_Tick);
			this.timer2.Interval = 1000;
			this.timer2.Tick += new System.EventHandler(timer2_Tick);
			this.checkBox1.AutoSize = true;
			this.checkBox1.Location = new System.Drawing.Point(131, 124);
			this.checkBox1.Name = "checkBox1";
			this.checkBox1.Size = new System.Drawing.Size(73, 17);
			this.checkBox1.TabIndex = 4;
			this.checkBox1.Text = "Is Active";
			this.checkBox1.UseVisualStyleBackColor = true;
			this.textBox1.Location = new System.Drawing.Point(131, 98);
			this.textBox1.Name = "textBox1";
			this.textBox1.Size = new System.Drawing.Size(279, 20);
			this.textBox1.TabIndex = 3;
			this.label1.AutoSize = true;
			this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Bold);
			this.label1.Location = new System.Drawing.Point(47, 100);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(81, 13);
			this.label1.TabIndex = 234;
			this.label1.Text = "Device (TID.)";
			this.checkBox2.AutoSize = true;
			this.checkBox2.Location = new System.Drawing.Point(643, 138);
			this.checkBox2.Name = "checkBox2";
			this.checkBox2.Size = new System.Drawing.Size(88, 17);
			this.checkBox2.TabIndex = 235;
			this.checkBox2.Text = "Stop Refresh";
			this.checkBox2.UseVisualStyleBackColor = true;
			this.checkBox2.CheckedChanged += new System.EventHandler(checkBox2_CheckedChanged);
			base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			base.ClientSize = new System.Drawing.Size(800, 450);
			base.Controls.Add(this.checkBox2);
			base.Controls.Add(this.textBox1);
			base.Controls.Add(this.label1);
			base.Controls.Add(this.checkBox1);
			base.Controls.Add(this.txtRgOffLog);
			base.Controls.Add(this.btnRgOffClrLog);
			base.Controls.Add(this.Label244);
			base.Controls.Add(this.GroupBox64);
			base.Controls.Add(this.txtRgOffUser);
			base.Controls.Add(this.Label243);
			base.Controls.Add(this.btnRgOffStop);
			base.Controls.Add(this.btnRgOffStart);
			base.Controls.Add(this.txtRgOffUrl);
			base.Controls.Add(this.txtRgOffKey);
			base.Controls.Add(this.Label245);
			base.Name = "CentralTMS";
			this.Text = "CentralTMS";
			base.FormClosing += new System.Windows.Forms.FormClosingEventHandler(CentralTMS_FormClosing);
			base.Load += new System.EventHandler(CentralTMS_Load);
			this.GroupBox64.ResumeLayout(false);
			this.GroupBox64.PerformLayout();
			((System.ComponentModel.ISupportInitialize)this.PicRgOff).EndInit();
			base.ResumeLayout(false);
			base.PerformLayout();
		}
	}
}
