/*
 * Builds a payment QR screen for the configured display type and delivers it to that display, with
 * an optional audio prompt. Delivery is one of: an HTTP upload, a serial file handshake, an MQTT
 * publish, a templated GET request, a console printing tool, or a raw serial write. DisplayQR
 * holds Global.f.lockscreen for its whole run, and Global.f.checkqrload stays false until it
 * finishes. It starts voice generation, stops the welcome-screen thread and waits for
 * Global.f.checkadflag1 to clear. It then takes a ready bitmap from DqrImage, or composes one from
 * a ZXing QR, a background file, a logo and amount text. That bitmap is scaled to the target
 * resolution, shown in the main form's preview and encoded as JPEG, 16-bit BMP or RGB565 for the
 * target. The method contains no await, so every step, including each Thread.Sleep wait, runs on
 * the calling thread before the returned task completes.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Windows.Forms;
using MQTTnet;
using MQTTnet.Client;
using QrDisplayFree.Forms;
using QrDisplayPaymentGateway.Properties;
using RestSharp;
using ZXing;
using ZXing.QrCode;

namespace QrDisplayPaymentGateway.Class
{
	public partial class DisPlayQR
	{
		/// <summary>
		/// Returns the QR string once delivery has been attempted, or an empty string if the method
		/// stops before reading it. Any null argument among orderid, invoiceid, mnoid, qrcode_id
		/// and amount throws at its Trim below; the outermost handler catches it, so the call still
		/// ends normally with an empty result. showMsg decides whether failures and missing
		/// settings raise message boxes; the log entries are written either way.
		/// </summary>
		public async Task<string> DisplayQR(string qrString, string orderid, string invoiceid, string mnoid, string qrcode_id, string amount, bool showMsg = true)
		{
			// Only one screen is built at a time because the whole body runs under this lock.
			// Below, _ConsoleLock is taken while lockscreen is already held. Keeping that order
			// wherever both locks are held avoids a lock-order deadlock.
			lock (Global.f.lockscreen)
			{
				// Cleared for the whole run and set back to true on both exits: the early return
				// for a missing display type, and the normal end of the method.
				Global.f.checkqrload = false;
				try
				{
					// Voice generation receives the amount exactly as the caller passed it, before
					// any trimming or reformatting. Any failure is swallowed, so a voice problem
					// never prevents the screen from being shown.
					if (Transaction.allowVoiceGenerate)
					{
						VoiceService voiceService = new VoiceService();
						voiceService.speechAsyncGenerate(amount, isAmount: true);
					}
				}
				catch
				{
				}
				try
				{
					// The welcome-screen thread is aborted under _ConsoleLock so that it cannot be
					// stopped halfway through console work guarded by the same lock. Disposal and
					// abort exceptions are ignored because the thread may already be finishing.
					if (showWelcomeScreen != null && showWelcomeScreen.IsAlive)
					{
						lock (Global.f._ConsoleLock)
						{
							showWelcomeScreen.Abort();
						}
					}
				}
				catch (ObjectDisposedException)
				{
				}
				catch (ThreadAbortException)
				{
				}
				catch
				{
				}
				try
				{
					// Clearing checkadflag and then polling checkadflag1 lets whatever sets
					// checkadflag1 finish first. The poll sleeps 50 ms up to 200 times, about 10
					// seconds, before giving up.
					int waitCount = 0;
					Global.f.checkadflag = false;
					while (Global.f.checkadflag1 && waitCount <= 200)
					{
						waitCount++;
						// On the pass where waitCount reaches 201, the sleep is skipped and
						// checkadflag1 is forced to false. A flag that never clears therefore
						// costs at most about 10 seconds and is then reset here.
						if (waitCount <= 200)
						{
							Thread.Sleep(50);
							continue;
						}
						Global.f.checkadflag1 = false;
						break;
					}
				}
				catch (ObjectDisposedException)
				{
				}
				catch (ThreadAbortException)
				{
				}
				catch
				{
				}
				// result stays empty until the QR string is read, so an exception before that
				// point makes the method return an empty string.
				string result = "";
				Image image = null;
				Graphics graphics = null;
				Image logo = null;
				orderid = orderid.Trim();
				invoiceid = invoiceid.Trim();
				mnoid = mnoid.Trim();
				qrcode_id = qrcode_id.Trim();
				amount = amount.Trim();
				// amt keeps the plain trimmed amount, because amount itself is replaced with
				// formatted display text when a screen is composed locally. The Pi request later
				// relies on amt.
				string amt = amount.Trim();
				Image rupeeImage = null;
				Image qrImage = null;
				// rupeeText starts empty and only gets the resource prefix on the RESIZEBG layout
				// path. It is used there when no rupee image is available.
				string rupeeText = "";
				try
				{
					// With no display type configured there is nowhere to send the screen, so the
					// user is asked to choose one. checkqrload is restored here because the reset
					// at the end of the method is skipped by this return; the finally block still
					// runs.
					if (Global.f.displayType.Trim().ToLower() == "")
					{
						MessageBox.Show(Resources.setdisplaytype);
						new SetDisplay().ShowDialog();
						Global.f.checkqrload = true;
						return "";
					}
					result = qrString.ToString();
					try
					{
						// Picks one of four paths. This branch serves every display type except
						// the three named here. LCD2422 and Multiple have their own branches
						// below. The final else is therefore reached only by View_On_Browser.
						if (Global.f.displayType.Trim().ToLower() != Resources.LCD2422 && Global.f.displayType.Trim().ToLower() != Resources.Multiple && Global.f.displayType.Trim().ToLower() != Resources.View_On_Browser)
						{
							try
							{
								// UI controls are changed through Invoke so the update runs on the
								// form's thread. Failures, for example from a closed form, are
								// ignored so that delivery to the device still goes ahead.
								Global.mainform.label35.Invoke((MethodInvoker)delegate
								{
									Global.mainform.label35.Visible = false;
								});
							}
							catch
							{
							}
							try
							{
								Global.mainform.pictureBox1.Invoke((MethodInvoker)delegate
								{
									Global.mainform.pictureBox1.Visible = true;
								});
							}
							catch
							{
							}
							Bitmap screen = null;
							// DqrImage gets the first chance to supply the whole screen. Only a
							// null result makes this method compose the background, QR and amount
							// itself.
							Bitmap dqrImage = DqrImage(Resources.AMOUNT_CAMEL_CASE, result, amount, orderid);
							if (dqrImage == null)
							{
								if (string.IsNullOrEmpty(rupeeText))
								{
									rupeeText = Resources.rupee_text;
								}
								// The QR is 280 by 280 pixels with no quiet-zone margin, so its
								// size is exact when it is positioned on the background. Level H
								// is the highest QR error-correction level, recovering about 30%
								// of the symbol, which keeps the code readable with the logo drawn
								// over its centre. UTF-8 with ECI disabled encodes the text
								// without an ECI header.
								BarcodeWriter barcodeWriter = new BarcodeWriter
								{
									Options = new QrCodeEncodingOptions
									{
										DisableECI = true,
										CharacterSet = "UTF-8",
										Width = 280,
										Height = 280,
										Margin = 0,
										ErrorCorrection = ZXing.QrCode.Internal.ErrorCorrectionLevel.H
									},
									Format = BarcodeFormat.QR_CODE
								};
								Bitmap qrCode = barcodeWriter.Write(result);
								// The setting is compared as lower-case text, so any casing of the
								// configured value selects the dark background layout.
								if (Global.f.useamazonbackground.ToString().Trim().ToLower() == Resources.TRUE)
								{
									string upiAmount = "";
									try
									{
										// The intent prefix is replaced by a dummy https base so
										// that Uri and ParseQueryString can read the am parameter.
										// If parsing fails or the parameter is absent, upiAmount is ""
										// and no amount line is drawn.
										string upiQuery = result.Trim().Replace(Resources.upiIntent, "");
										upiAmount = HttpUtility.ParseQueryString(new Uri(Resources.httpsUpidummyParaQr + upiQuery).Query).Get(Resources.am);
										if (upiAmount == null)
										{
											upiAmount = "";
										}
									}
									catch
									{
										upiAmount = "";
									}
									// Pixel units make the 16-pixel text size independent of the
									// screen DPI, so text lands at the same place on the
									// fixed-size background.
									Transaction.font = new Font(Resources.IndianRupee, 16f, FontStyle.Bold, GraphicsUnit.Pixel);
									image = Image.FromFile(Transaction.resource_folder + Resources.blackbg);
									qrImage = qrCode;
									graphics = Graphics.FromImage(image);
									// The vertical offset is computed from the width, which
									// centres the QR horizontally and puts it 35 pixels below a
									// square placement. For a 320-pixel-wide background and a
									// 280-pixel QR, the QR is drawn at (20, 55).
									graphics.DrawImage(qrImage, (image.Width - qrImage.Width) / 2, (image.Width - qrImage.Width) / 2 + 35, qrImage.Height, qrImage.Width);
									if (!string.IsNullOrWhiteSpace(upiAmount))
									{
										// The text is measured so that it can be centred. x is
										// (width minus text width) / 2 plus 5, and the baseline
										// row is fixed at 337. A text 120 pixels wide on a
										// 320-pixel background starts at x = 105.
										Size size = TextRenderer.MeasureText(Resources.UPI + upiAmount, Transaction.font);
										Font font = Transaction.font;
										Brush black = Brushes.Black;
										graphics.DrawString(Resources.UPI + upiAmount, font, black, (image.Size.Width - size.Width) / 2 + 5, 337f);
									}
								}
								else
								{
									image = Image.FromFile(Transaction.resource_folder + Resources.RESIZEBG);
									qrImage = qrCode;
									// The rupee image is loaded only when the file exists and the
									// amount is neither blank nor equal to Resources.N. Otherwise
									// the text prefix path below is used.
									if (File.Exists(Transaction.resource_folder + Resources.rupee_png) && amount != Resources.N && amount.ToString().Trim() != "")
									{
										rupeeImage = Image.FromFile(Transaction.resource_folder + Resources.rupee_png);
									}
									graphics = Graphics.FromImage(image);
									// The same centring formula as the dark layout, but shifted
									// 160 pixels down to leave room for the amount line at row 73
									// and the identifier at row 150.
									graphics.DrawImage(qrImage, (image.Width - qrImage.Width) / 2, (image.Width - qrImage.Width) / 2 + 160, qrImage.Height, qrImage.Width);
									string logoPath = Transaction.resource_folder + Resources.logo_scan;
									if (File.Exists(logoPath))
									{
										logo = Image.FromFile(logoPath);
										// The logo uses the same formula as the QR, so both share
										// a centre point. On a 320-pixel-wide background with a
										// 280-pixel QR and a 60-pixel logo, the QR is at (20, 180)
										// and the logo at (130, 290), and both are centred on
										// (160, 320).
										graphics.DrawImage(logo, (image.Width - logo.Width) / 2, (image.Width - logo.Width) / 2 + 160, logo.Height, logo.Width);
									}
									Transaction.font = new Font(Resources.IndianRupee, 47f, FontStyle.Bold, GraphicsUnit.Pixel);
									if (rupeeImage != null)
									{
										// From here on, amount holds the prefixed display text
										// rather than the caller's value. The voice templates
										// below substitute this prefixed string. The Pi branch
										// uses amt, captured before drawing, so that it receives the
										// raw trimmed amount.
										amount = Resources.rupee_symbol + Regex.Match(amount, Resources.REGEX_MATCH_DOT).Value;
										Size size2 = TextRenderer.MeasureText(amount, Transaction.font);
										// Centres the rupee image and the amount text as one unit.
										// The image goes to the left of the text, and the text is
										// drawn after the image width.
										graphics.DrawImage(rupeeImage, (image.Size.Width - size2.Width - rupeeImage.Width) / 2 + 8, 73, rupeeImage.Width, rupeeImage.Height);
										Font font2 = Transaction.font;
										Brush black2 = Brushes.Black;
										Font font3 = new Font(Resources.number_font, 14f);
										graphics.DrawString(amount, font2, black2, (image.Size.Width - size2.Width + rupeeImage.Width) / 2, 73f);
										// mnoid is drawn unformatted in a 14-point font near the
										// top-left corner, at (10, 150).
										graphics.DrawString(mnoid, font3, black2, 10f, 150f);
									}
									else
									{
										// Without a rupee image, the rupee_text prefix is joined
										// to the matched amount and the whole string is centred on
										// row 73.
										amount = rupeeText + Regex.Match(amount, Resources.REGEX_MATCH_DOT).Value;
										Size size3 = TextRenderer.MeasureText(amount, Transaction.font);
										Font font4 = Transaction.font;
										Font font5 = new Font(Resources.number_font, 14f);
										Brush black3 = Brushes.Black;
										graphics.DrawString(amount, font4, black3, (image.Size.Width - size3.Width) / 2, 73f);
										graphics.DrawString(mnoid, font5, black3, 10f, 150f);
									}
								}
								// The composed background becomes the screen. It is the same
								// object as image, so it is disposed in the finally block once the
								// resized copies below have been made.
								screen = (Bitmap)image;
							}
							else
							{
								screen = dqrImage;
							}
							// SOUNDBOX takes the 240-by-320 RGB565 path in the else branch. Every
							// other type in this branch uses a 320-by-480 frame.
							if (Global.f.displayType.Trim().ToLower() != Resources.SOUNDBOX)
							{
								// Two independent copies are made. resized is shown in the preview
								// and kept in preImage, while resized1 is encoded, sent and
								// disposed at the end of this branch. Disposing the sent copy
								// therefore never invalidates the image the form is displaying.
								Bitmap resized = new Bitmap(screen, new Size(320, 480));
								Bitmap resized1 = new Bitmap(screen, new Size(320, 480));
								try
								{
									Global.mainform.pictureBox1.Invoke((MethodInvoker)delegate
									{
										Global.mainform.pictureBox1.Image = resized;
									});
								}
								catch
								{
								}
								try
								{
									// preImage keeps the last preview bitmap on this instance so
									// that other members of the class can reuse it.
									preImage = resized;
								}
								catch
								{
								}
								// amount may now hold the formatted display text built above, so
								// this trims that text. The voice templates below substitute the
								// trimmed text.
								orderid = orderid.Trim();
								invoiceid = invoiceid.Trim();
								mnoid = mnoid.Trim();
								qrcode_id = qrcode_id.Trim();
								amount = amount.Trim();
								// For Android only the preview is updated; none of the delivery
								// paths below runs.
								if (!(Global.f.displayType.Trim().ToLower() == Resources.Android))
								{
									if (Global.f.displayType.Trim().ToLower() == Resources.Aglient)
									{
										byte[] jpegBytes;
										// The first encode uses the default JPEG quality. The
										// sized loop below runs only if this result exceeds the
										// configured limit.
										using (MemoryStream stream = new MemoryStream())
										{
											resized1.Save(stream, ImageFormat.Jpeg);
											jpegBytes = stream.ToArray();
										}
										byte[] compressedImageBytes;
										// imagesize is a limit in kilobytes, and 0 or less
										// disables it. When the default JPEG is too large, the
										// image is re-encoded at quality 100, 95, 90 and so on
										// until it fits. With imagesize 40 the limit is 40960
										// bytes: if quality 70 gives 41500 bytes and 65 gives
										// 39800, the 65 result is sent.
										if (Global.f.imagesize > 0)
										{
											int maxBytes = Global.f.imagesize * 1024;
											long quality = 100L;
											if (jpegBytes.Length > maxBytes)
											{
												do
												{
													using (MemoryStream stream = new MemoryStream())
													{
														// The JPEG codec entry is found by the format GUID
														// so that an explicit quality parameter can be
														// passed to Save.
														ImageCodecInfo encoder = ImageCodecInfo.GetImageDecoders().FirstOrDefault((ImageCodecInfo codec) => codec.FormatID == ImageFormat.Jpeg.Guid);
														EncoderParameters encoderParameters = new EncoderParameters(1);
														encoderParameters.Param[0] = new EncoderParameter(Encoder.Quality, quality);
														resized1.Save(stream, encoder, encoderParameters);
														compressedImageBytes = stream.ToArray();
													}
													// The loop makes at most 20 attempts, ending with
													// quality 5. If even that attempt is over the limit,
													// quality drops to 0, the loop stops, and the last
													// and smallest encoding is sent anyway.
													quality -= 5L;
													if (compressedImageBytes.Length <= maxBytes)
													{
														break;
													}
												}
												while (quality > 0);
											}
											else
											{
												compressedImageBytes = jpegBytes;
											}
										}
										else
										{
											compressedImageBytes = jpegBytes;
										}
										try
										{
											Global.mainform.label35.Invoke((MethodInvoker)delegate
											{
												Global.mainform.label35.Visible = true;
											});
										}
										catch
										{
										}
										// The JPEG is posted as a multipart file. Its name is
										// built from the current tick count, which makes each
										// upload name distinct. The response is not inspected, and
										// the 10-second timeout bounds how long this call blocks
										// the lock.
										RestClient restClient = new RestClient(Global.f.wifijpgApi + Resources.api_buildKitAndroid);
										restClient.Timeout = 10000;
										RestRequest restRequest = new RestRequest(Method.POST)
										{
											AlwaysMultipartFormData = true
										};
										restRequest.AddFile(Resources.image, compressedImageBytes, DateTime.Now.Ticks + Resources.dotjpg, Resources.images_jpeg);
										restClient.Execute(restRequest);
										try
										{
											// Three audio modes are handled. With neither
											// texttomp3 nor mp3astext set, the device is told to
											// play its own audio. With mp3astext set, the prompt
											// text is sent for the device to speak. Otherwise an
											// MP3 is generated here and uploaded. Errors in any of
											// them are ignored because the screen has already been
											// sent.
											if (Global.f.playaudio)
											{
												if (!Global.f.texttomp3 && !Global.f.mp3astext)
												{
													RestClient restClient2 = new RestClient(Global.f.wifijpgApi + Resources.playaudio);
													restClient2.Timeout = 10000;
													RestRequest request = new RestRequest(Method.GET);
													restClient2.Execute(request);
												}
												else if (Global.f.mp3astext)
												{
													if (!string.IsNullOrWhiteSpace(Global.f.qrVoice))
													{
														// Every case-insensitive match of SPARROW_VAR in the
														// configured prompt is replaced with the amount
														// text. On the locally composed layouts this is the
														// formatted display string, not the raw value.
														string voice = Regex.Replace(Global.f.qrVoice, Resources.SPARROW_VAR, amount, RegexOptions.IgnoreCase);
														// The prompt text goes URL-encoded into the query.
														RestClient restClient3 = new RestClient(Global.f.wifijpgApi + Resources.api_buildKitPlayMp3astext + HttpUtility.UrlEncode(voice) + Resources.lang_param + Global.f.voicelang);
														restClient3.Timeout = 10000;
														RestRequest request2 = new RestRequest(Method.GET);
														restClient3.Execute(request2);
													}
												}
												else if (!string.IsNullOrWhiteSpace(Global.f.qrVoice))
												{
													string voice = Regex.Replace(Global.f.qrVoice, Resources.SPARROW_VAR, amount, RegexOptions.IgnoreCase);
													// The MP3 is generated locally from the prompt. It
													// is uploaded only when bytes were produced, after
													// EnsureSizeLimit has capped it at mp3size
													// kilobytes.
													byte[] mp3Data = new TextToMp3().ConvertTextToMp3(Resources.AMOUNT_CAMEL_CASE, orderid, voice, Global.f.savewav, Global.f.savemp3);
													if (mp3Data != null && mp3Data.Length != 0)
													{
														mp3Data = EnsureSizeLimit(mp3Data, Global.f.mp3size * 1024);
														RestClient restClient4 = new RestClient(Global.f.wifijpgApi + Resources.api_audioKitCall);
														restClient4.Timeout = 10000;
														RestRequest restRequest2 = new RestRequest(Method.POST)
														{
															AlwaysMultipartFormData = true
														};
														restRequest2.AddFile(Resources.api_audioKitCall, mp3Data, DateTime.Now.Ticks + Resources.dotmp3, Resources.audio_mpeg);
														restClient4.Execute(restRequest2);
													}
												}
											}
										}
										catch
										{
										}
									}
									else if (Global.f.displayType.Trim().ToLower() == Resources.I2C)
									{
										byte[] jpegBytes;
										using (MemoryStream stream = new MemoryStream())
										{
											resized1.Save(stream, ImageFormat.Jpeg);
											jpegBytes = stream.ToArray();
										}
										// The serial port is opened before the header is written,
										// because the file handshake below runs entirely over that
										// port.
										Open(showMsg);
										byte[] compressedImageBytes2;
										if (Global.f.imagesize > 0)
										{
											int maxBytes = Global.f.imagesize * 1024;
											long quality = 100L;
											if (jpegBytes.Length > maxBytes)
											{
												do
												{
													using (MemoryStream stream = new MemoryStream())
													{
														ImageCodecInfo encoder = ImageCodecInfo.GetImageDecoders().FirstOrDefault((ImageCodecInfo codec) => codec.FormatID == ImageFormat.Jpeg.Guid);
														EncoderParameters encoderParameters = new EncoderParameters(1);
														encoderParameters.Param[0] = new EncoderParameter(Encoder.Quality, quality);
														resized1.Save(stream, encoder, encoderParameters);
														compressedImageBytes2 = stream.ToArray();
													}
													quality -= 5L;
													if (compressedImageBytes2.Length <= maxBytes)
													{
														break;
													}
												}
												while (quality > 0);
											}
											else
											{
												compressedImageBytes2 = jpegBytes;
											}
										}
										else
										{
											compressedImageBytes2 = jpegBytes;
										}
										try
										{
											Global.mainform.label35.Invoke((MethodInvoker)delegate
											{
												Global.mainform.label35.Visible = true;
											});
										}
										catch
										{
										}
										// The wait loops read Global.f.readserialdata, so it is
										// cleared before each send. Only a reply that arrives
										// after this point can satisfy the wait.
										Global.f.readserialdata = "";
										// The header carries the current tick count, two
										// backslashes (the C# literal "\\\\" yields two
										// characters) and the byte length of the JPEG, so that the
										// receiver knows how many bytes follow.
										string header = "[start-sendfile]" + DateTime.Now.Ticks + "\\\\" + compressedImageBytes2.Length + Resources.sendfile_suffix;
										SendByte.WriteWithoutNewLine(header);
										bool flag = true;
										int num12 = 0;
										string begin_sendfile = "";
										// Polls every 10 ms up to 500 times, about 5 seconds, for
										// a reply containing SENDFILE or SENDFILE_BEGIN in lower
										// case. The first matching reply ends the wait.
										while (flag)
										{
											if (num12 >= 500)
											{
												break;
											}
											try
											{
												string readserialdata = Global.f.readserialdata;
												if (!string.IsNullOrWhiteSpace(readserialdata))
												{
													// The latest non-empty reply is kept even when it
													// does not match. The test after the loop therefore
													// passes only when a matching reply set this to
													// SENDFILE_BEGIN, or when the reply is exactly
													// SENDFILE.
													begin_sendfile = readserialdata;
													if (readserialdata.ToLower().ToString().Trim().Contains(Resources.SENDFILE) || readserialdata.ToLower().ToString().Trim().Contains(Resources.SENDFILE_BEGIN))
													{
														begin_sendfile = Resources.SENDFILE_BEGIN;
														break;
													}
												}
											}
											catch
											{
											}
											Thread.Sleep(10);
											num12++;
										}
										// Without an acknowledgement within the wait, the image is
										// not sent and the audio step is skipped as well.
										if (begin_sendfile.ToLower().ToString().Trim() == Resources.SENDFILE || begin_sendfile.ToLower().ToString().Trim() == Resources.SENDFILE_BEGIN)
										{
											// sendCheckjpeg marks a binary transfer in progress
											// for the rest of the program and is cleared once the
											// transfer ends, also when a send fails, since the
											// sends catch their own errors.
											Global.f.sendCheckjpeg = true;
											try
											{
												Global.f.readserialdata = "";
												// After the chunked write, the code waits up to
												// about 5 seconds for a done marker. If none arrives
												// the wait simply expires and the audio step still
												// runs.
												SendByte.WriteWithChunk(compressedImageBytes2);
												try
												{
													bool flag2 = true;
													int num13 = 0;
													while (flag2)
													{
														if (num13 >= 500)
														{
															break;
														}
														try
														{
															string readserialdata2 = Global.f.readserialdata;
															if (!string.IsNullOrWhiteSpace(readserialdata2) && (readserialdata2.ToLower().ToString().Trim().Contains(Resources.sendfile_done) || readserialdata2.ToLower().ToString().Trim().Contains(Resources.API_BuildDone)))
															{
																break;
															}
														}
														catch (ObjectDisposedException)
														{
														}
														catch
														{
														}
														Thread.Sleep(10);
														num13++;
													}
												}
												catch
												{
												}
												try
												{
													if (Global.f.playaudio)
													{
														if (!Global.f.texttomp3)
														{
															// Over serial only texttomp3 is checked. Unless
															// texttomp3 is set, the device is sent the
															// play_audio command.
															SendByte.WriteWithoutNewLine(Resources.play_audio);
														}
														else if (!string.IsNullOrWhiteSpace(Global.f.qrVoice))
														{
															string voice = Regex.Replace(Global.f.qrVoice, Resources.SPARROW_VAR, amount, RegexOptions.IgnoreCase);
															byte[] mp3Data = new TextToMp3().ConvertTextToMp3(Resources.AMOUNT_CAMEL_CASE, orderid, voice, Global.f.savewav, Global.f.savemp3);
															// The MP3 transfer needs a positive mp3size. It
															// repeats the image handshake with its own header
															// tag: the header, an acknowledgement wait of about
															// 5 seconds, a chunked write, and a wait of about 5
															// seconds for an MP3 done marker.
															if (mp3Data != null && Global.f.mp3size > 0)
															{
																mp3Data = EnsureSizeLimit(mp3Data, Global.f.mp3size * 1024);
																Global.f.readserialdata = "";
																string mp3Header = "[Mp3sendFilestart-send]" + DateTime.Now.Ticks + "\\\\" + mp3Data.Length + Resources.sendfile_suffix;
																SendByte.WriteWithoutNewLine(mp3Header);
																bool flag3 = true;
																int num14 = 0;
																string begin_sendAgainfile = "";
																while (flag3)
																{
																	if (num14 >= 500)
																	{
																		break;
																	}
																	try
																	{
																		string readserialdata3 = Global.f.readserialdata;
																		if (!string.IsNullOrWhiteSpace(readserialdata3))
																		{
																			begin_sendAgainfile = readserialdata3;
																			if (readserialdata3.ToLower().ToString().Trim().Contains(Resources.SENDFILE) || readserialdata3.ToLower().ToString().Trim().Contains(Resources.SENDFILE_BEGIN))
																			{
																				begin_sendAgainfile = Resources.SENDFILE_BEGIN;
																				break;
																			}
																		}
																	}
																	catch (ObjectDisposedException)
																	{
																	}
																	catch
																	{
																	}
																	Thread.Sleep(10);
																	num14++;
																}
																if (begin_sendAgainfile.ToLower().ToString().Trim() == Resources.SENDFILE || begin_sendAgainfile.ToLower().ToString().Trim() == Resources.SENDFILE_BEGIN)
																{
																	Global.f.readserialdata = "";
																	SendByte.WriteWithChunk(mp3Data);
																	bool flag4 = true;
																	int num15 = 0;
																	while (flag4)
																	{
																		if (num15 >= 500)
																		{
																			break;
																		}
																		try
																		{
																			string readserialdata4 = Global.f.readserialdata;
																			if (!string.IsNullOrWhiteSpace(readserialdata4) && (readserialdata4.ToLower().ToString().Trim().Contains(Resources.mp3file_done) || readserialdata4.ToLower().ToString().Trim().Contains(Resources.API_Mp3Done)))
																			{
																				break;
																			}
																		}
																		catch (ObjectDisposedException)
																		{
																		}
																		catch
																		{
																		}
																		Thread.Sleep(10);
																		num15++;
																	}
																}
															}
														}
													}
												}
												catch
												{
												}
											}
											catch
											{
											}
											Global.f.sendCheckjpeg = false;
										}
									}
									else
									{
										if (Global.f.displayType.Trim().ToLower() == Resources.RPi_WiringB_Virtual || Global.f.displayType.Trim().ToLower() == Resources.RPI_BCM_Virtual)
										{
											try
											{
												// The Pi virtual types get no image. They are sent a
												// GET request built from the V2_ScanQr_Sound
												// template, with the QR string and amount placed in
												// its query.
												string androidApi = Global.f.androidApi;
												if (androidApi.ToString().Trim().ToLower() != "")
												{
													if (androidApi.ToString().ToLower().Contains(Resources.HTTPS))
													{
														// TLS 1.0, 1.1 and 1.2 are enabled process-wide
														// before calling an address that contains
														// Resources.HTTPS. This setting stays in effect for
														// later requests made by the process.
														ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
													}
													// The template is filled in one placeholder at a
													// time. The REGEX_STR_REPLACE_QRIMAGE match is
													// removed, and the QR string is URL-encoded so that
													// its own query characters survive inside this URL.
													string endpoint = Resources.V2_ScanQr_Sound;
													endpoint = Regex.Replace(endpoint, Resources.REGEX_STR_REPLACE_QRIMAGE, "", RegexOptions.IgnoreCase);
													endpoint = Regex.Replace(endpoint, Resources.SPARROW_QRSTRING, HttpUtility.UrlEncode(result.Trim()), RegexOptions.IgnoreCase);
													// amt is used so the device receives the plain
													// trimmed amount rather than formatted display text.
													endpoint = Regex.Replace(endpoint, Resources.SPARROW_VAR, amt.Trim(), RegexOptions.IgnoreCase);
													try
													{
														// A null company or shop name throws at Trim, and
														// the catch then removes the placeholder instead, so
														// the request is still sent.
														endpoint = Regex.Replace(endpoint, Resources.cp, Global.f.companyName.Trim(), RegexOptions.IgnoreCase);
													}
													catch
													{
														endpoint = Regex.Replace(endpoint, Resources.cp, "", RegexOptions.IgnoreCase);
													}
													try
													{
														endpoint = Regex.Replace(endpoint, Resources.sn, Global.f.shopName.Trim(), RegexOptions.IgnoreCase);
													}
													catch
													{
														endpoint = Regex.Replace(endpoint, Resources.sn, "", RegexOptions.IgnoreCase);
													}
													RestClient restClient5 = new RestClient(androidApi + endpoint);
													// This call may wait up to 30 seconds, longer than
													// the 10-second uploads, while the screen lock is
													// held.
													restClient5.Timeout = 30000;
													RestRequest request3 = new RestRequest(Method.GET);
													IRestResponse restResponse = restClient5.Execute(request3);
													string content = restResponse.Content;
													try
													{
														// The response body is joined with the response's
														// ErrorMessage and ErrorException so that a failed
														// request still leaves a record in the written text.
														content = content + Environment.NewLine + restResponse.ErrorMessage + Resources.rupee_symbol + restResponse.ErrorException;
													}
													catch
													{
													}
													try
													{
														Writer.Write(Environment.NewLine + DateTime.Now + Environment.NewLine + content);
													}
													catch
													{
													}
												}
												else if (showMsg)
												{
													// An empty androidApi means no request is made; the
													// user is told only when showMsg is true.
													MessageBox.Show(Resources.androidApiSettingsNotfound);
												}
											}
											catch (Exception ex)
											{
												if (showMsg)
												{
													MessageBox.Show(ex.Message);
												}
												try
												{
													Writer.Log(Environment.NewLine + DateTime.Now + Environment.NewLine + Resources.error_msg + ex.Message + Environment.NewLine + ex.GetType() + Environment.NewLine + ex.StackTrace);
												}
												catch
												{
												}
											}
										}
										else if (Global.f.displayType.Trim().ToLower() == Resources.MQTT_Pi || Global.f.displayType.Trim().ToLower() == Resources.MQTT)
										{
											// Each call builds options with a new random client
											// ID, a clean session and the configured credentials.
											// If the port setting is not a number, Convert.ToInt32
											// throws here and the branch's outer handler reports
											// it.
											MqttClientOptions options = new MqttClientOptionsBuilder().WithClientId(Guid.NewGuid().ToString()).WithTcpServer(Global.f.mqttdomain, Convert.ToInt32(Global.f.mqttport)).WithCleanSession(cleanSession: true).WithCredentials(Global.f.mqttusername, Global.f.mqttpassword)
												.Build();
											try
											{
												// A connected client is reused. A missing or
												// disconnected one is replaced and connected
												// synchronously. Connection errors are ignored here,
												// so a failed connect surfaces as an exception from
												// the publish below instead.
												if (Global.f.client1 != null)
												{
													if (!Global.f.client1.IsConnected)
													{
														Global.f.mqttFactory1 = new MqttFactory();
														Global.f.client1 = Global.f.mqttFactory1.CreateMqttClient();
														Global.f.client1.ConnectAsync(options).GetAwaiter().GetResult();
													}
												}
												else
												{
													Global.f.mqttFactory1 = new MqttFactory();
													Global.f.client1 = Global.f.mqttFactory1.CreateMqttClient();
													Global.f.client1.ConnectAsync(options).GetAwaiter().GetResult();
												}
											}
											catch
											{
											}
											// The JSON payload is assembled from resource
											// fragments by string concatenation. amount is the
											// formatted display text when the screen was composed
											// here, and the raw trimmed value when DqrImage
											// supplied it.
											string payload = Resources.json_qrstring + result + Resources.json_amount + amount + Resources.json_companyname + Global.f.companyName + Resources.json_shopname + Global.f.shopName + Resources.json_end;
											MqttApplicationMessage applicationMessage = new MqttApplicationMessageBuilder().WithTopic(Global.f.mqtttopic).WithPayload(payload).WithQualityOfServiceLevel(MQTTnet.Protocol.MqttQualityOfServiceLevel.AtLeastOnce)
												.Build();
											// QoS 1 (AtLeastOnce) means the broker acknowledges
											// the message, and the receiver may get it more than
											// once. The publish blocks until it completes.
											Global.f.client1.PublishAsync(applicationMessage).GetAwaiter().GetResult();
										}
										else if (Global.f.displayType.Trim().ToLower() == Resources.USB_VP3300.ToLower())
										{
											// This device is sent a command line with the QR
											// string, amount and vpa joined by Resources.__, not
											// an image.
											if (checkPort(showMsg))
											{
												Open(showMsg);
												SendByte.Write(Resources.printQR + result.Trim() + Resources.__ + amount + Resources.__ + vpa);
											}
										}
										else if (Global.f.displayType.Trim().ToLower() == Resources.ESC_POS.ToLower())
										{
											if (checkPort(showMsg))
											{
												// The frame is converted to a 16-bit BMP and
												// compressed. It is then written to a file that an
												// external console tool sends to the port.
												byte[] bmpBytes = Global.f.ToBmp16(resized1);
												ImageCompressor imageCompressor = new ImageCompressor();
												byte[] compressedBytes = imageCompressor.CompressAndSaveImage(bmpBytes);
												try
												{
													// Whichever serial object is in use (MySerial unless
													// serialType is 1) is closed and disposed first, so
													// that the port is free when its name is handed to
													// the console tool.
													if (Global.f.serialType != 1)
													{
														if (MySerial.comSerial != null && MySerial.comSerial.IsOpen)
														{
															try
															{
																MySerial.comSerial.Close();
															}
															catch
															{
															}
															try
															{
																MySerial.comSerial.Dispose();
															}
															catch
															{
															}
														}
													}
													else if (MySerialCore.comSerial != null && MySerialCore.comSerial.IsOpen)
													{
														try
														{
															MySerialCore.comSerial.Close();
														}
														catch
														{
														}
														try
														{
															MySerialCore.comSerial.Dispose();
														}
														catch
														{
														}
													}
												}
												catch
												{
												}
												int prefixSleep = 2;
												int suffixSleep = 1000;
												// Each chunk entry reads as
												// "min-max,seconds,milliseconds". The first entry
												// whose byte range contains the compressed size sets
												// the two delays. For "0-20000,0.5,1500" and 12000
												// bytes, prefixSleep is 500 ms and suffixSleep is
												// 1500 ms. With no match, or a parse error, the
												// defaults of 2 and 1000 remain.
												if (Global.f.callconsoletype == Resources.ESCPOSUSB && Global.f.chunk != null && Global.f.chunk.Length != 0)
												{
													try
													{
														for (int k = 0; k < Global.f.chunk.Length; k++)
														{
															string[] parts = Global.f.chunk[k].Split(',');
															if (parts.Length >= 3)
															{
																string[] range = parts[0].ToString().Split('-');
																if (range.Length >= 2 && compressedBytes.Length >= Convert.ToInt32(range[0]) && compressedBytes.Length <= Convert.ToInt32(range[1]))
																{
																	prefixSleep = Convert.ToInt32(Convert.ToDouble(parts[1].ToString()) * 1000.0);
																	suffixSleep = Convert.ToInt32(parts[2].ToString());
																	break;
																}
															}
														}
													}
													catch
													{
													}
												}
												// The compressed bytes go to a fixed file under the
												// startup folder, and that file is overwritten on
												// every call.
												File.WriteAllBytes(Application.StartupPath + Resources.print_bmp, compressedBytes);
												ConsoleCall consoleCall = new ConsoleCall();
												if (Global.f.serialType != 1)
												{
													consoleCall.start(MySerial.portName, MySerial.baudRate.ToString(), Application.StartupPath + Resources.print_bmp, Global.f.callconsoletype, prefixSleep, suffixSleep);
												}
												else
												{
													consoleCall.start(MySerialCore.portName, MySerialCore.baudRate.ToString(), Application.StartupPath + Resources.print_bmp, Global.f.callconsoletype, prefixSleep, suffixSleep);
												}
												// A short pause after starting the console tool,
												// before the method goes on to release the lock.
												Thread.Sleep(100);
											}
										}
										else if (Global.f.displayType.Trim().ToLower() == Resources.USB_VirtualCom.ToLower())
										{
											if (checkPort(showMsg))
											{
												Open(showMsg);
												// The 16-bit BMP is written first. The optional atqr
												// command follows 50 ms later, with a newline
												// appended.
												SendByte.Write(Global.f.ToBmp16(resized1));
												if (!string.IsNullOrWhiteSpace(Global.f.atqr))
												{
													Thread.Sleep(50);
													SendByte.Write(Global.f.atqr + Environment.NewLine);
												}
											}
										}
										else if (checkPort(showMsg))
										{
											// Every other display type gets the 16-bit BMP frame
											// written to the serial port, once checkPort succeeds.
											Open(showMsg);
											SendByte.Write(Global.f.ToBmp16(resized1));
										}
									}
								}
								// Only the send copy is disposed. The preview copy stays with the
								// picture box and preImage.
								resized1.Dispose();
							}
							else
							{
								// SOUNDBOX uses a smaller 240-by-320 frame, again as two copies:
								// one for the preview and one converted to RGB565 for the port.
								Bitmap resized2 = new Bitmap(screen, new Size(240, 320));
								Bitmap resized3 = new Bitmap(screen, new Size(240, 320));
								try
								{
									Global.mainform.pictureBox1.Invoke((MethodInvoker)delegate
									{
										Global.mainform.pictureBox1.Image = resized2;
									});
								}
								catch
								{
								}
								try
								{
									preImage = resized2;
								}
								catch
								{
								}
								if (checkPort(showMsg))
								{
									Open(showMsg);
									SendByte.Write(Global.f.RGB565(resized3));
								}
							}
						}
						else if (Global.f.displayType.Trim().ToLower() == Resources.LCD2422)
						{
							try
							{
								Global.mainform.pictureBox1.Invoke((MethodInvoker)delegate
								{
									Global.mainform.pictureBox1.Visible = true;
								});
							}
							catch
							{
							}
							Bitmap screen = null;
							// The LCD2422 landscape screen is 800 by 480, with the QR and its
							// labels in the right-hand part. It is uploaded to wifijpgApi1 rather
							// than wifijpgApi.
							Bitmap dqrImage = DqrImage(Resources.AMOUNT_CAMEL_CASE, result, amount, orderid);
							if (dqrImage == null)
							{
								BarcodeWriter barcodeWriter = new BarcodeWriter
								{
									Options = new QrCodeEncodingOptions
									{
										DisableECI = true,
										CharacterSet = "UTF-8",
										Width = 280,
										Height = 280,
										Margin = 0,
										ErrorCorrection = ZXing.QrCode.Internal.ErrorCorrectionLevel.H
									},
									Format = BarcodeFormat.QR_CODE
								};
								Bitmap qrCode = barcodeWriter.Write(result);
								string backgroundPath = "";
								var imageExtensions = Global.f.imageExtensions;
								// A background is picked at random from the landscape folder,
								// filtered by the configured extensions. If none are found or the
								// folder is missing, the default landscape background is used.
								string[] backgroundFiles = (Directory.Exists(Transaction.resource_folder + Resources.landscapeFolder) ? Directory.GetFiles(Transaction.resource_folder + Resources.landscapeFolder, Resources.ImageFileSearchPattern) : new string[0]).Where((string file) => imageExtensions.Contains(Path.GetExtension(file).ToLower())).ToArray();
								if (backgroundFiles.Length != 0)
								{
									// A Random is created per call and picks one background file
									// from the folder, so the background can change on each
									// display.
									Random random = new Random();
									backgroundPath = backgroundFiles[random.Next(backgroundFiles.Length)];
								}
								else
								{
									backgroundPath = Transaction.resource_folder + Resources.landscapeBg;
								}
								if (string.IsNullOrWhiteSpace(backgroundPath))
								{
									backgroundPath = Transaction.resource_folder + Resources.landscapeBg;
								}
								image = Image.FromFile(backgroundPath);
								// The loaded file is scaled into a new 800-by-480 bitmap and then
								// disposed. Image.FromFile keeps the file locked until disposal,
								// so this releases the file right away.
								using (Image loaded = image) image = new Bitmap(loaded, new Size(800, 480));
								qrImage = qrCode;
								graphics = Graphics.FromImage(image);
								// With an 800-by-480 background and a 280-pixel QR, the QR goes at
								// x = (800 - 280 + 480) / 2 = 500 and y = (800 - 280 - 480) / 2 +
								// 130 = 150. That places it in the right-hand region that starts
								// at x = 480.
								graphics.DrawImage(qrImage, (image.Width - qrImage.Width + 480) / 2, (image.Width - qrImage.Width - 480) / 2 + 130, qrImage.Height, qrImage.Width);
								string logoPath = Transaction.resource_folder + Resources.logo_scan;
								if (File.Exists(logoPath))
								{
									logo = Image.FromFile(logoPath);
									graphics.DrawImage(logo, (image.Width - logo.Width + 480) / 2, (image.Width - logo.Width - 480) / 2 + 130, logo.Height, logo.Width);
								}
								// This font is 20 points in the default unit, unlike the
								// pixel-sized fonts of the 320-pixel layouts.
								Transaction.font = new Font(Resources.IndianRupee, 20f, FontStyle.Bold);
								// The amount text is formatted with rupee_prefix before it is
								// measured. The audio prompt below substitutes this formatted
								// text.
								amount = Resources.rupee_prefix + Regex.Match(amount, Resources.REGEX_MATCH_DOT).Value;
								Size size4 = TextRenderer.MeasureText(amount, Transaction.font);
								Size size5 = TextRenderer.MeasureText(Resources.SCAN_AND_PAY, Transaction.font);
								Font font6 = Transaction.font;
								// The text colour comes from the configured r, g and b values.
								Brush brush = new SolidBrush(Color.FromArgb(Global.f.r, Global.f.g, Global.f.b));
								// Both lines are centred in the 320-pixel column that starts at x
								// = 480. "SCAN_AND_PAY" text 200 pixels wide starts at (320 - 200)
								// / 2 + 480 = 540, on row 23; the amount goes on row 73.
								graphics.DrawString(Resources.SCAN_AND_PAY, font6, brush, (320 - size5.Width) / 2 + 480, 23f);
								graphics.DrawString(amount, font6, brush, (320 - size4.Width) / 2 + 480, 73f);
								screen = (Bitmap)image;
							}
							else
							{
								screen = dqrImage;
							}
							// The frame is scaled to 800 by 480 again, so that a DqrImage result
							// of any size is sent at the device's resolution.
							Bitmap resized6 = new Bitmap(screen, new Size(800, 480));
							try
							{
								Global.mainform.pictureBox1.Invoke((MethodInvoker)delegate
								{
									Global.mainform.pictureBox1.Image = resized6;
								});
							}
							catch
							{
							}
							orderid = orderid.Trim();
							invoiceid = invoiceid.Trim();
							mnoid = mnoid.Trim();
							qrcode_id = qrcode_id.Trim();
							amount = amount.Trim();
							byte[] jpegBytes;
							using (MemoryStream stream = new MemoryStream())
							{
								resized6.Save(stream, ImageFormat.Jpeg);
								jpegBytes = stream.ToArray();
							}
							byte[] compressedImageBytes3;
							if (Global.f.imagesize > 0)
							{
								int maxBytes = Global.f.imagesize * 1024;
								long quality = 100L;
								if (jpegBytes.Length > maxBytes)
								{
									do
									{
										using (MemoryStream stream = new MemoryStream())
										{
											ImageCodecInfo encoder = ImageCodecInfo.GetImageDecoders().FirstOrDefault((ImageCodecInfo codec) => codec.FormatID == ImageFormat.Jpeg.Guid);
											EncoderParameters encoderParameters = new EncoderParameters(1);
											encoderParameters.Param[0] = new EncoderParameter(Encoder.Quality, quality);
											resized6.Save(stream, encoder, encoderParameters);
											compressedImageBytes3 = stream.ToArray();
										}
										quality -= 5L;
										if (compressedImageBytes3.Length <= maxBytes)
										{
											break;
										}
									}
									while (quality > 0);
								}
								else
								{
									compressedImageBytes3 = jpegBytes;
								}
							}
							else
							{
								compressedImageBytes3 = jpegBytes;
							}
							try
							{
								Global.mainform.label35.Invoke((MethodInvoker)delegate
								{
									Global.mainform.label35.Visible = true;
								});
							}
							catch
							{
							}
							// Upload and audio follow the same rules as the Aglient path, but all
							// requests go to wifijpgApi1.
							RestClient restClient10 = new RestClient(Global.f.wifijpgApi1 + Resources.api_buildKitAndroid);
							restClient10.Timeout = 10000;
							RestRequest restRequest5 = new RestRequest(Method.POST)
							{
								AlwaysMultipartFormData = true
							};
							restRequest5.AddFile(Resources.image, compressedImageBytes3, DateTime.Now.Ticks + Resources.dotjpg, Resources.images_jpeg);
							restClient10.Execute(restRequest5);
							try
							{
								if (Global.f.playaudio)
								{
									if (!Global.f.texttomp3 && !Global.f.mp3astext)
									{
										RestClient restClient11 = new RestClient(Global.f.wifijpgApi1 + Resources.playaudio);
										restClient11.Timeout = 10000;
										RestRequest request6 = new RestRequest(Method.GET);
										restClient11.Execute(request6);
									}
									else if (Global.f.mp3astext)
									{
										if (!string.IsNullOrWhiteSpace(Global.f.qrVoice))
										{
											string voice = Regex.Replace(Global.f.qrVoice, Resources.SPARROW_VAR, amount, RegexOptions.IgnoreCase);
											RestClient restClient12 = new RestClient(Global.f.wifijpgApi1 + Resources.api_buildKitPlayMp3astext + HttpUtility.UrlEncode(voice) + Resources.lang_param + Global.f.voicelang);
											restClient12.Timeout = 10000;
											RestRequest request7 = new RestRequest(Method.GET);
											restClient12.Execute(request7);
										}
									}
									else if (!string.IsNullOrWhiteSpace(Global.f.qrVoice))
									{
										string voice = Regex.Replace(Global.f.qrVoice, Resources.SPARROW_VAR, amount, RegexOptions.IgnoreCase);
										byte[] mp3Data = new TextToMp3().ConvertTextToMp3(Resources.AMOUNT_CAMEL_CASE, orderid, voice, Global.f.savewav, Global.f.savemp3);
										if (mp3Data != null && mp3Data.Length != 0)
										{
											mp3Data = EnsureSizeLimit(mp3Data, Global.f.mp3size * 1024);
											RestClient restClient13 = new RestClient(Global.f.wifijpgApi1 + Resources.api_audioKitCall);
											restClient13.Timeout = 10000;
											RestRequest restRequest6 = new RestRequest(Method.POST)
											{
												AlwaysMultipartFormData = true
											};
											restRequest6.AddFile(Resources.api_audioKitCall, mp3Data, DateTime.Now.Ticks + Resources.dotmp3, Resources.audio_mpeg);
											restClient13.Execute(restRequest6);
										}
									}
								}
							}
							catch
							{
							}
						}
						else if (Global.f.displayType.Trim().ToLower() == Resources.Multiple)
						{
							try
							{
								Global.mainform.pictureBox1.Invoke((MethodInvoker)delegate
								{
									Global.mainform.pictureBox1.Visible = true;
								});
							}
							catch
							{
							}
							Bitmap screen = null;
							// The Multiple portrait screen is 480 by 800, with a 250-pixel QR that
							// is drawn with transparency over the background.
							Bitmap dqrImage = DqrImage(Resources.AMOUNT_CAMEL_CASE, result, amount, orderid);
							if (dqrImage == null)
							{
								BarcodeWriter barcodeWriter = new BarcodeWriter
								{
									Options = new QrCodeEncodingOptions
									{
										DisableECI = true,
										CharacterSet = "UTF-8",
										Width = 250,
										Height = 250,
										Margin = 0,
										ErrorCorrection = ZXing.QrCode.Internal.ErrorCorrectionLevel.H
									},
									Format = BarcodeFormat.QR_CODE
								};
								Bitmap qrCode = barcodeWriter.Write(result);
								// White pixels become transparent and all others become black, so
								// the background shows through the light modules of the QR.
								Bitmap transparentQr = new Bitmap(qrCode.Width, qrCode.Height, PixelFormat.Format32bppArgb);
								for (int y = 0; y < qrCode.Height; y++)
								{
									for (int x = 0; x < qrCode.Width; x++)
									{
										Color pixel = qrCode.GetPixel(x, y);
										if (pixel.R == 255 && pixel.G == 255 && pixel.B == 255)
										{
											transparentQr.SetPixel(x, y, Color.Transparent);
										}
										else
										{
											transparentQr.SetPixel(x, y, Color.Black);
										}
									}
								}
								string backgroundPath = "";
								var imageExtensions2 = Global.f.imageExtensions;
								string[] backgroundFiles = (Directory.Exists(Transaction.resource_folder + Resources.portraitFolder) ? Directory.GetFiles(Transaction.resource_folder + Resources.portraitFolder, Resources.ImageFileSearchPattern) : new string[0]).Where((string file) => imageExtensions2.Contains(Path.GetExtension(file).ToLower())).ToArray();
								if (backgroundFiles.Length != 0)
								{
									Random random2 = new Random();
									backgroundPath = backgroundFiles[random2.Next(backgroundFiles.Length)];
								}
								else
								{
									backgroundPath = Transaction.resource_folder + Resources.portraitBg;
								}
								if (string.IsNullOrWhiteSpace(backgroundPath))
								{
									backgroundPath = Transaction.resource_folder + Resources.portraitBg;
								}
								image = Image.FromFile(backgroundPath);
								// The file-loaded image is scaled into a 480-by-800 bitmap and
								// then disposed, which releases the file lock.
								using (Image loaded = image) image = new Bitmap(loaded, new Size(480, 800));
								qrImage = qrCode;
								graphics = Graphics.FromImage(image);
								// The transparent QR is placed at the fixed point (60, 45),
								// covering x 60 to 310 and y 45 to 295.
								graphics.DrawImage(transparentQr, 60, 45, transparentQr.Height, transparentQr.Width);
								Transaction.font = new Font(Resources.IndianRupee, 20f, FontStyle.Bold);
								amount = Resources.rupee_prefix + Regex.Match(amount, Resources.REGEX_MATCH_DOT).Value;
								Size size6 = TextRenderer.MeasureText(amount, Transaction.font);
								Size size7 = TextRenderer.MeasureText(Resources.SCAN_AND_PAY, Transaction.font);
								Font font7 = Transaction.font;
								Brush brush2 = new SolidBrush(Color.FromArgb(Global.f.r, Global.f.g, Global.f.b));
								// The text is centred in a 140-pixel column starting at x = 280,
								// with "SCAN_AND_PAY" on row 120 and the amount on row 170. Text
								// 100 pixels wide starts at x = 300.
								graphics.DrawString(Resources.SCAN_AND_PAY, font7, brush2, (140 - size7.Width) / 2 + 280, 120f);
								graphics.DrawString(amount, font7, brush2, (140 - size6.Width) / 2 + 280, 170f);
								screen = (Bitmap)image;
							}
							else
							{
								screen = dqrImage;
							}
							// The frame is scaled to 480 by 800 again, so that a DqrImage result
							// of another size still matches the device.
							Bitmap resized7 = new Bitmap(screen, new Size(480, 800));
							try
							{
								Global.mainform.pictureBox1.Invoke((MethodInvoker)delegate
								{
									Global.mainform.pictureBox1.Image = resized7;
								});
							}
							catch
							{
							}
							orderid = orderid.Trim();
							invoiceid = invoiceid.Trim();
							mnoid = mnoid.Trim();
							qrcode_id = qrcode_id.Trim();
							amount = amount.Trim();
							byte[] jpegBytes;
							using (MemoryStream stream = new MemoryStream())
							{
								resized7.Save(stream, ImageFormat.Jpeg);
								jpegBytes = stream.ToArray();
							}
							byte[] compressedImageBytes4;
							if (Global.f.imagesize > 0)
							{
								int maxBytes = Global.f.imagesize * 1024;
								long quality = 100L;
								if (jpegBytes.Length > maxBytes)
								{
									do
									{
										using (MemoryStream stream = new MemoryStream())
										{
											ImageCodecInfo encoder = ImageCodecInfo.GetImageDecoders().FirstOrDefault((ImageCodecInfo codec) => codec.FormatID == ImageFormat.Jpeg.Guid);
											EncoderParameters encoderParameters = new EncoderParameters(1);
											encoderParameters.Param[0] = new EncoderParameter(Encoder.Quality, quality);
											resized7.Save(stream, encoder, encoderParameters);
											compressedImageBytes4 = stream.ToArray();
										}
										quality -= 5L;
										if (compressedImageBytes4.Length <= maxBytes)
										{
											break;
										}
									}
									while (quality > 0);
								}
								else
								{
									compressedImageBytes4 = jpegBytes;
								}
							}
							else
							{
								compressedImageBytes4 = jpegBytes;
							}
							try
							{
								Global.mainform.label35.Invoke((MethodInvoker)delegate
								{
									Global.mainform.label35.Visible = true;
								});
							}
							catch
							{
							}
							// The upload and the audio choice match the LCD2422 path and use
							// wifijpgApi1.
							RestClient restClient14 = new RestClient(Global.f.wifijpgApi1 + Resources.api_buildKitAndroid);
							restClient14.Timeout = 10000;
							RestRequest restRequest7 = new RestRequest(Method.POST)
							{
								AlwaysMultipartFormData = true
							};
							restRequest7.AddFile(Resources.image, compressedImageBytes4, DateTime.Now.Ticks + Resources.dotjpg, Resources.images_jpeg);
							restClient14.Execute(restRequest7);
							try
							{
								if (Global.f.playaudio)
								{
									if (!Global.f.texttomp3 && !Global.f.mp3astext)
									{
										RestClient restClient15 = new RestClient(Global.f.wifijpgApi1 + Resources.playaudio);
										restClient15.Timeout = 10000;
										RestRequest request8 = new RestRequest(Method.GET);
										restClient15.Execute(request8);
									}
									else if (Global.f.mp3astext)
									{
										if (!string.IsNullOrWhiteSpace(Global.f.qrVoice))
										{
											string voice = Regex.Replace(Global.f.qrVoice, Resources.SPARROW_VAR, amount, RegexOptions.IgnoreCase);
											RestClient restClient16 = new RestClient(Global.f.wifijpgApi1 + Resources.api_buildKitPlayMp3astext + HttpUtility.UrlEncode(voice) + Resources.lang_param + Global.f.voicelang);
											restClient16.Timeout = 10000;
											RestRequest request9 = new RestRequest(Method.GET);
											restClient16.Execute(request9);
										}
									}
									else if (!string.IsNullOrWhiteSpace(Global.f.qrVoice))
									{
										string voice = Regex.Replace(Global.f.qrVoice, Resources.SPARROW_VAR, amount, RegexOptions.IgnoreCase);
										byte[] mp3Data = new TextToMp3().ConvertTextToMp3(Resources.AMOUNT_CAMEL_CASE, orderid, voice, Global.f.savewav, Global.f.savemp3);
										if (mp3Data != null && mp3Data.Length != 0)
										{
											mp3Data = EnsureSizeLimit(mp3Data, Global.f.mp3size * 1024);
											RestClient restClient17 = new RestClient(Global.f.wifijpgApi1 + Resources.api_audioKitCall);
											restClient17.Timeout = 10000;
											RestRequest restRequest8 = new RestRequest(Method.POST)
											{
												AlwaysMultipartFormData = true
											};
											restRequest8.AddFile(Resources.api_audioKitCall, mp3Data, DateTime.Now.Ticks + Resources.dotmp3, Resources.audio_mpeg);
											restClient17.Execute(restRequest8);
										}
									}
								}
							}
							catch
							{
							}
						}
						else
						{
							// Both the landscape and portrait branches below assign
							// compressedImageBytes5, which is then sent over the serial handshake
							// below.
							byte[] compressedImageBytes5 = null;
							// View_On_Browser builds a landscape frame unless Global.f.portrait is
							// set, in which case it builds a portrait one. Either way, the JPEG is
							// sent over the serial file handshake rather than HTTP.
							if (!Global.f.portrait)
							{
								try
								{
									Global.mainform.pictureBox1.Invoke((MethodInvoker)delegate
									{
										Global.mainform.pictureBox1.Visible = true;
									});
								}
								catch
								{
								}
								Bitmap screen = null;
								Bitmap dqrImage = DqrImage(Resources.AMOUNT_CAMEL_CASE, result, amount, orderid);
								if (dqrImage == null)
								{
									BarcodeWriter barcodeWriter = new BarcodeWriter
									{
										Options = new QrCodeEncodingOptions
										{
											DisableECI = true,
											CharacterSet = "UTF-8",
											Width = 280,
											Height = 280,
											Margin = 0,
											ErrorCorrection = ZXing.QrCode.Internal.ErrorCorrectionLevel.H
										},
										Format = BarcodeFormat.QR_CODE
									};
									Bitmap qrCode = barcodeWriter.Write(result);
									string backgroundPath = "";
									var imageExtensions3 = Global.f.imageExtensions;
									string[] backgroundFiles = (Directory.Exists(Transaction.resource_folder + Resources.landscapeFolder) ? Directory.GetFiles(Transaction.resource_folder + Resources.landscapeFolder, Resources.ImageFileSearchPattern) : new string[0]).Where((string file) => imageExtensions3.Contains(Path.GetExtension(file).ToLower())).ToArray();
									if (backgroundFiles.Length != 0)
									{
										Random random3 = new Random();
										backgroundPath = backgroundFiles[random3.Next(backgroundFiles.Length)];
									}
									else
									{
										backgroundPath = Transaction.resource_folder + Resources.landscapeBg;
									}
									if (string.IsNullOrWhiteSpace(backgroundPath))
									{
										backgroundPath = Transaction.resource_folder + Resources.landscapeBg;
									}
									image = Image.FromFile(backgroundPath);
									using (Image loaded = image) image = new Bitmap(loaded, new Size(800, 480));
									qrImage = qrCode;
									graphics = Graphics.FromImage(image);
									// The placement is the same as the LCD2422 layout: a 280-pixel
									// QR at (500, 150) on the 800-by-480 frame.
									graphics.DrawImage(qrImage, (image.Width - qrImage.Width + 480) / 2, (image.Width - qrImage.Width - 480) / 2 + 130, qrImage.Height, qrImage.Width);
									string logoPath = Transaction.resource_folder + Resources.logo_scan;
									if (File.Exists(logoPath))
									{
										logo = Image.FromFile(logoPath);
										graphics.DrawImage(logo, (image.Width - logo.Width + 480) / 2, (image.Width - logo.Width - 480) / 2 + 130, logo.Height, logo.Width);
									}
									Transaction.font = new Font(Resources.IndianRupee, 20f, FontStyle.Bold);
									amount = Resources.rupee_prefix + Regex.Match(amount, Resources.REGEX_MATCH_DOT).Value;
									Size size8 = TextRenderer.MeasureText(amount, Transaction.font);
									Size size9 = TextRenderer.MeasureText(Resources.SCAN_AND_PAY, Transaction.font);
									Font font8 = Transaction.font;
									Brush brush3 = new SolidBrush(Color.FromArgb(Global.f.r, Global.f.g, Global.f.b));
									graphics.DrawString(Resources.SCAN_AND_PAY, font8, brush3, (320 - size9.Width) / 2 + 480, 23f);
									graphics.DrawString(amount, font8, brush3, (320 - size8.Width) / 2 + 480, 73f);
									screen = (Bitmap)image;
								}
								else
								{
									screen = dqrImage;
								}
								Bitmap resized8 = new Bitmap(screen, new Size(800, 480));
								try
								{
									Global.mainform.pictureBox1.Invoke((MethodInvoker)delegate
									{
										Global.mainform.pictureBox1.Image = resized8;
									});
								}
								catch
								{
								}
								orderid = orderid.Trim();
								invoiceid = invoiceid.Trim();
								mnoid = mnoid.Trim();
								qrcode_id = qrcode_id.Trim();
								amount = amount.Trim();
								byte[] jpegBytes;
								using (MemoryStream stream = new MemoryStream())
								{
									resized8.Save(stream, ImageFormat.Jpeg);
									jpegBytes = stream.ToArray();
								}
								// The size limit works as in the other paths, but the result is
								// written straight to compressedImageBytes5 for the shared send
								// step below.
								if (Global.f.imagesize > 0)
								{
									int maxBytes = Global.f.imagesize * 1024;
									long quality = 100L;
									if (jpegBytes.Length > maxBytes)
									{
										do
										{
											using (MemoryStream stream = new MemoryStream())
											{
												ImageCodecInfo encoder = ImageCodecInfo.GetImageDecoders().FirstOrDefault((ImageCodecInfo codec) => codec.FormatID == ImageFormat.Jpeg.Guid);
												EncoderParameters encoderParameters = new EncoderParameters(1);
												encoderParameters.Param[0] = new EncoderParameter(Encoder.Quality, quality);
												resized8.Save(stream, encoder, encoderParameters);
												compressedImageBytes5 = stream.ToArray();
											}
											quality -= 5L;
											if (compressedImageBytes5.Length <= maxBytes)
											{
												break;
											}
										}
										while (quality > 0);
									}
									else
									{
										compressedImageBytes5 = jpegBytes;
									}
								}
								else
								{
									compressedImageBytes5 = jpegBytes;
								}
								try
								{
									Global.mainform.label35.Invoke((MethodInvoker)delegate
									{
										Global.mainform.label35.Visible = true;
									});
								}
								catch
								{
								}
							}
							else
							{
								try
								{
									Global.mainform.pictureBox1.Invoke((MethodInvoker)delegate
									{
										Global.mainform.pictureBox1.Visible = true;
									});
								}
								catch
								{
								}
								Bitmap screen = null;
								Bitmap dqrImage = DqrImage(Resources.AMOUNT_CAMEL_CASE, result, amount, orderid);
								// The portrait variant uses a smaller 200-pixel transparent QR at
								// (60, 45), covering x 60 to 260 and y 45 to 245.
								if (dqrImage == null)
								{
									BarcodeWriter barcodeWriter = new BarcodeWriter
									{
										Options = new QrCodeEncodingOptions
										{
											DisableECI = true,
											CharacterSet = "UTF-8",
											Width = 200,
											Height = 200,
											Margin = 0,
											ErrorCorrection = ZXing.QrCode.Internal.ErrorCorrectionLevel.H
										},
										Format = BarcodeFormat.QR_CODE
									};
									Bitmap qrCode = barcodeWriter.Write(result);
									Bitmap transparentQr = new Bitmap(qrCode.Width, qrCode.Height, PixelFormat.Format32bppArgb);
									for (int y = 0; y < qrCode.Height; y++)
									{
										for (int x = 0; x < qrCode.Width; x++)
										{
											Color pixel = qrCode.GetPixel(x, y);
											if (pixel.R == 255 && pixel.G == 255 && pixel.B == 255)
											{
												transparentQr.SetPixel(x, y, Color.Transparent);
											}
											else
											{
												transparentQr.SetPixel(x, y, Color.Black);
											}
										}
									}
									string backgroundPath = "";
									var imageExtensions4 = Global.f.imageExtensions;
									string[] backgroundFiles = (Directory.Exists(Transaction.resource_folder + Resources.portraitFolder) ? Directory.GetFiles(Transaction.resource_folder + Resources.portraitFolder, Resources.ImageFileSearchPattern) : new string[0]).Where((string file) => imageExtensions4.Contains(Path.GetExtension(file).ToLower())).ToArray();
									if (backgroundFiles.Length != 0)
									{
										Random random4 = new Random();
										backgroundPath = backgroundFiles[random4.Next(backgroundFiles.Length)];
									}
									else
									{
										backgroundPath = Transaction.resource_folder + Resources.portraitBg;
									}
									if (string.IsNullOrWhiteSpace(backgroundPath))
									{
										backgroundPath = Transaction.resource_folder + Resources.portraitBg;
									}
									image = Image.FromFile(backgroundPath);
									using (Image loaded = image) image = new Bitmap(loaded, new Size(480, 800));
									qrImage = qrCode;
									graphics = Graphics.FromImage(image);
									graphics.DrawImage(transparentQr, 60, 45, transparentQr.Height, transparentQr.Width);
									Transaction.font = new Font(Resources.IndianRupee, 20f, FontStyle.Bold);
									amount = Resources.rupee_prefix + Regex.Match(amount, Resources.REGEX_MATCH_DOT).Value;
									Size size10 = TextRenderer.MeasureText(amount, Transaction.font);
									Size size11 = TextRenderer.MeasureText(Resources.SCAN_AND_PAY, Transaction.font);
									Font font9 = Transaction.font;
									Brush brush4 = new SolidBrush(Color.FromArgb(Global.f.r, Global.f.g, Global.f.b));
									graphics.DrawString(Resources.SCAN_AND_PAY, font9, brush4, (140 - size11.Width) / 2 + 280, 120f);
									graphics.DrawString(amount, font9, brush4, (140 - size10.Width) / 2 + 280, 170f);
									screen = (Bitmap)image;
								}
								else
								{
									screen = dqrImage;
								}
								Bitmap resized9 = new Bitmap(screen, new Size(480, 800));
								try
								{
									Global.mainform.pictureBox1.Invoke((MethodInvoker)delegate
									{
										Global.mainform.pictureBox1.Image = resized9;
									});
								}
								catch
								{
								}
								orderid = orderid.Trim();
								invoiceid = invoiceid.Trim();
								mnoid = mnoid.Trim();
								qrcode_id = qrcode_id.Trim();
								amount = amount.Trim();
								byte[] jpegBytes;
								using (MemoryStream stream = new MemoryStream())
								{
									resized9.Save(stream, ImageFormat.Jpeg);
									jpegBytes = stream.ToArray();
								}
								if (Global.f.imagesize > 0)
								{
									int maxBytes = Global.f.imagesize * 1024;
									long quality = 100L;
									if (jpegBytes.Length > maxBytes)
									{
										do
										{
											using (MemoryStream stream = new MemoryStream())
											{
												ImageCodecInfo encoder = ImageCodecInfo.GetImageDecoders().FirstOrDefault((ImageCodecInfo codec) => codec.FormatID == ImageFormat.Jpeg.Guid);
												EncoderParameters encoderParameters = new EncoderParameters(1);
												encoderParameters.Param[0] = new EncoderParameter(Encoder.Quality, quality);
												resized9.Save(stream, encoder, encoderParameters);
												compressedImageBytes5 = stream.ToArray();
											}
											quality -= 5L;
											if (compressedImageBytes5.Length <= maxBytes)
											{
												break;
											}
										}
										while (quality > 0);
									}
									else
									{
										compressedImageBytes5 = jpegBytes;
									}
								}
								else
								{
									compressedImageBytes5 = jpegBytes;
								}
								try
								{
									Global.mainform.label35.Invoke((MethodInvoker)delegate
									{
										Global.mainform.label35.Visible = true;
									});
								}
								catch
								{
								}
							}
							// Both layouts assign compressedImageBytes5 before this point; the
							// null check guards the send if an exception left it unset.
							if (compressedImageBytes5 != null)
							{
								// The port is opened before the header, as in the I2C path. The
								// handshake that follows is the same: header, acknowledgement wait
								// of about 5 seconds, chunked write, then a done-marker wait of
								// about 5 seconds.
								Open(showMsg);
								try
								{
									Global.mainform.label35.Invoke((MethodInvoker)delegate
									{
										Global.mainform.label35.Visible = true;
									});
								}
								catch
								{
								}
								Global.f.readserialdata = "";
								string header = "[start-sendfile]" + DateTime.Now.Ticks + "\\\\" + compressedImageBytes5.Length + Resources.sendfile_suffix;
								SendByte.WriteWithoutNewLine(header);
								bool flag5 = true;
								int num26 = 0;
								string begin_sendfile2 = "";
								while (flag5)
								{
									if (num26 >= 500)
									{
										break;
									}
									try
									{
										string readserialdata5 = Global.f.readserialdata;
										if (!string.IsNullOrWhiteSpace(readserialdata5))
										{
											begin_sendfile2 = readserialdata5;
											if (readserialdata5.ToLower().ToString().Trim().Contains(Resources.SENDFILE) || readserialdata5.ToLower().ToString().Trim().Contains(Resources.SENDFILE_BEGIN))
											{
												begin_sendfile2 = Resources.SENDFILE_BEGIN;
												break;
											}
										}
									}
									catch (ObjectDisposedException)
									{
									}
									catch
									{
									}
									Thread.Sleep(10);
									num26++;
								}
								// As in the I2C path, a missing acknowledgement skips both the
								// image data and the audio step.
								if (begin_sendfile2.ToLower().ToString().Trim() == Resources.SENDFILE || begin_sendfile2.ToLower().ToString().Trim() == Resources.SENDFILE_BEGIN)
								{
									Global.f.readserialdata = "";
									SendByte.WriteWithChunk(compressedImageBytes5);
									try
									{
										bool flag6 = true;
										int num27 = 0;
										while (flag6)
										{
											if (num27 >= 500)
											{
												break;
											}
											try
											{
												string readserialdata6 = Global.f.readserialdata;
												if (!string.IsNullOrWhiteSpace(readserialdata6) && (readserialdata6.ToLower().ToString().Trim().Contains(Resources.sendfile_done) || readserialdata6.ToLower().ToString().Trim().Contains(Resources.API_BuildDone)))
												{
													break;
												}
											}
											catch (ObjectDisposedException)
											{
											}
											catch
											{
											}
											Thread.Sleep(10);
											num27++;
										}
									}
									catch
									{
									}
									try
									{
										if (Global.f.playaudio)
										{
											// Unless texttomp3 is set, the device plays its own
											// audio after the play_audio command. Otherwise a
											// generated MP3 goes through a second handshake, but
											// only when mp3size is positive.
											if (!Global.f.texttomp3)
											{
												SendByte.WriteWithoutNewLine(Resources.play_audio);
											}
											else if (!string.IsNullOrWhiteSpace(Global.f.qrVoice))
											{
												string voice = Regex.Replace(Global.f.qrVoice, Resources.SPARROW_VAR, amount, RegexOptions.IgnoreCase);
												byte[] mp3Data = new TextToMp3().ConvertTextToMp3(Resources.AMOUNT_CAMEL_CASE, orderid, voice, Global.f.savewav, Global.f.savemp3);
												if (mp3Data != null && Global.f.mp3size > 0)
												{
													mp3Data = EnsureSizeLimit(mp3Data, Global.f.mp3size * 1024);
													Global.f.readserialdata = "";
													string mp3Header = "[Mp3sendFilestart-send]" + DateTime.Now.Ticks + "\\\\" + mp3Data.Length + Resources.sendfile_suffix;
													SendByte.WriteWithoutNewLine(mp3Header);
													bool flag7 = true;
													int num28 = 0;
													string begin_sendAgainfile2 = "";
													while (flag7)
													{
														if (num28 >= 500)
														{
															break;
														}
														try
														{
															string readserialdata7 = Global.f.readserialdata;
															if (!string.IsNullOrWhiteSpace(readserialdata7))
															{
																begin_sendAgainfile2 = readserialdata7;
																if (readserialdata7.ToLower().ToString().Trim().Contains(Resources.SENDFILE) || readserialdata7.ToLower().ToString().Trim().Contains(Resources.SENDFILE_BEGIN))
																{
																	begin_sendAgainfile2 = Resources.SENDFILE_BEGIN;
																	break;
																}
															}
														}
														catch (ObjectDisposedException)
														{
														}
														catch
														{
														}
														Thread.Sleep(10);
														num28++;
													}
													if (begin_sendAgainfile2.ToLower().ToString().Trim() == Resources.SENDFILE || begin_sendAgainfile2.ToLower().ToString().Trim() == Resources.SENDFILE_BEGIN)
													{
														Global.f.readserialdata = "";
														SendByte.WriteWithChunk(mp3Data);
														bool flag8 = true;
														int num29 = 0;
														while (flag8)
														{
															if (num29 >= 500)
															{
																break;
															}
															try
															{
																string readserialdata8 = Global.f.readserialdata;
																if (!string.IsNullOrWhiteSpace(readserialdata8) && (readserialdata8.ToLower().ToString().Trim().Contains(Resources.mp3file_done) || readserialdata8.ToLower().ToString().Trim().Contains(Resources.API_Mp3Done)))
																{
																	break;
																}
															}
															catch (ObjectDisposedException)
															{
															}
															catch
															{
															}
															Thread.Sleep(10);
															num29++;
														}
													}
												}
											}
										}
									}
									catch
									{
									}
								}
							}
						}
					}
					catch (Exception ex2)
					{
						// Errors from any display branch end up here. The message box appears only
						// when showMsg is true, and the details are always written to the log.
						if (showMsg)
						{
							MessageBox.Show(ex2.Message);
						}
						try
						{
							Writer.Log(Environment.NewLine + DateTime.Now + Environment.NewLine + Resources.error_msg + ex2.Message + Environment.NewLine + ex2.GetType() + Environment.NewLine + ex2.StackTrace);
						}
						catch
						{
						}
					}
				}
				catch (Exception ex3)
				{
					// This catches failures outside the display branches, such as a null argument
					// at the Trim calls. It reports them the same way as the inner handler.
					if (showMsg)
					{
						MessageBox.Show(ex3.Message);
					}
					try
					{
						Writer.Log(Environment.NewLine + DateTime.Now + Environment.NewLine + Resources.error_msg + ex3.Message + Environment.NewLine + ex3.GetType() + Environment.NewLine + ex3.StackTrace);
					}
					catch
					{
					}
				}
				finally
				{
					// This disposes the background, its Graphics object, the locally built QR, the
					// logo and the rupee image. Disposal errors are ignored so that the final flag
					// reset still runs.
					try
					{
						// Only the local drawing objects are released here. The preview and sent
						// frames are separate Bitmap copies, so the picture box keeps a valid
						// image after this disposal.
						image?.Dispose();
						graphics?.Dispose();
						qrImage?.Dispose();
						logo?.Dispose();
						rupeeImage?.Dispose();
					}
					catch
					{
					}
				}
				// The flag is restored after cleanup, so anything reading it sees the method
				// finished, even when the body failed.
				Global.f.checkqrload = true;
				return result;
			}
		}
	}
}
