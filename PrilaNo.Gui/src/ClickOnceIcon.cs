/*
 * Polls a ClickOnceHlp helper once a second and shows its deployment and update state in a
 * status-strip label, as a tooltip text and an icon. When the application is not network deployed,
 * the label is hidden. Once an update has been applied, a balloon reminder is shown above the
 * label while the owning form is active, at most once an hour. A right click opens a context menu
 * that can start an update check and, only after an applied update, restart the application.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PrilaNo.Gui;
using TorteBex.Library;

namespace PrilaNo.Gui
{
	public class ClickOnceIcon
	{
		readonly ToolStripStatusLabel statusLabel;
		readonly Timer timer;
		readonly ClickOnceHlp clickOnceHelper;

		DateTime? nextReminderTime = null;

		ContextMenuStrip contextMenu;
		ToolTip tooltip = new ToolTip();
		Image shownImage;
		ToolStripSeparator toolStripMenuItemSeparator;
		ToolStripMenuItem перезагрузитьToolStripMenuItem;
		ToolStripMenuItem проверитьОбновлениеToolStripMenuItem;

		/// <summary>
		/// Initializes a new instance of the 
		/// <see cref="T:ClickOnceIcon"/> class.
		/// </summary>
		/// <param name="label">The label where update notification
		/// and controls will appear</param>
		public ClickOnceIcon(ClickOnceHlp clickOnceHlp, ToolStripStatusLabel label)
		{
			clickOnceHelper = clickOnceHlp;
			label.Text = "";
			label.ImageTransparentColor = Color.White;
			label.AutoSize = false;
			// Width is set to the height so the label stays a square icon slot no matter what text
			// or image it gets.
			label.Width = label.Height;
			timer = new Timer();
			// A one-second tick keeps the icon current without any callback from the helper; each
			// tick reads the helper's states afresh.
			timer.Interval = (int)TimeSpan.FromSeconds(1).TotalMilliseconds;
			timer.Tick += ClickOnceCheck;
			timer.Start();

			this.contextMenu = new System.Windows.Forms.ContextMenuStrip();
			this.проверитьОбновлениеToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItemSeparator = new System.Windows.Forms.ToolStripSeparator();
			this.перезагрузитьToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.contextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.проверитьОбновлениеToolStripMenuItem,
            this.toolStripMenuItemSeparator,
            this.перезагрузитьToolStripMenuItem});
			this.contextMenu.Name = "contextMenuStrip3";
			this.contextMenu.Size = new System.Drawing.Size(204, 76);
			this.проверитьОбновлениеToolStripMenuItem.Name = "проверитьОбновлениеToolStripMenuItem";
			this.проверитьОбновлениеToolStripMenuItem.Size = new System.Drawing.Size(203, 22);
			this.проверитьОбновлениеToolStripMenuItem.Text = "Проверить обновление";
			this.проверитьОбновлениеToolStripMenuItem.Click += new System.EventHandler(this.проверитьОбновлениеToolStripMenuItem_Click);
			this.toolStripMenuItemSeparator.Name = "toolStripMenuItem5";
			this.toolStripMenuItemSeparator.Size = new System.Drawing.Size(200, 6);
			this.перезагрузитьToolStripMenuItem.Name = "перезагрузитьToolStripMenuItem";
			this.перезагрузитьToolStripMenuItem.Size = new System.Drawing.Size(203, 22);
			this.перезагрузитьToolStripMenuItem.Text = "Рестарт";
			this.перезагрузитьToolStripMenuItem.Click += new System.EventHandler(this.перезагрузитьToolStripMenuItem_Click);

			statusLabel = label;
			// The context menu is opened by hand from MouseDown, so the menu is never assigned to
			// the label as its own menu.
			statusLabel.MouseDown += statusLabel_MouseDown;

		}

		private void ClickOnceCheck(object sender, EventArgs e)
		{
			try
			{
				if (clickOnceHelper.IsNetworkDeployed)
				{
					// The date check decides the default tooltip. A last check made on an earlier
					// day shows its time; a check made today shows the plain recognition text.
					// Later branches may overwrite both the text and the image.
					if (clickOnceHelper.LastTimeUpdateChecked != DateTime.Today)
					{
						statusLabel.ToolTipText =
							String.Format("ClickOnce обновлений нет, последняя проверка {0}",
														clickOnceHelper.LastTimeUpdateChecked);
					}
					else
					{
						statusLabel.ToolTipText = "Распознано приложение ClickOnce.";
					}

					// The norm icon is the default. It stays when the checking state is Available
					// but the installation state is not Available.
					statusLabel.Image = Properties.Resources.norm.ToBitmap();

					if (clickOnceHelper.UpdateInstallationState == UpdateInstallationState.Applied)
					{
						statusLabel.ToolTipText = "ClickOnce обновление завершено. Пожалуйста, перезагрузите программу.";
						statusLabel.Image = Properties.Resources.warn.ToBitmap();

						// The first tick that sees Applied sets the reminder time to now, so the
						// balloon shows right away.
						if (!nextReminderTime.HasValue)
						{
							nextReminderTime = DateTime.Now;
						}

						if (DateTime.Now >= nextReminderTime)
						{
							// The balloon is shown only while the form that owns the strip is the
							// active form. Otherwise it retries 5 seconds later. For example, if
							// an update is applied at 10:00 while the form is active, the balloon
							// shows then and next at 11:00.
							if (Form.ActiveForm == statusLabel.Owner.FindForm())
							{
								tooltip.Show(statusLabel.ToolTipText, 
									statusLabel.Owner,
									statusLabel.Bounds.Left, 
									statusLabel.Bounds.Bottom,
									(int)TimeSpan.FromSeconds(10).TotalMilliseconds);
								nextReminderTime = DateTime.Now.Add(TimeSpan.FromHours(1));
							}
							else
							{
								nextReminderTime = DateTime.Now.Add(TimeSpan.FromSeconds(5));
							}
						}
					}
					else if (clickOnceHelper.UpdateInstallationState == UpdateInstallationState.Failed)
					{
						statusLabel.ToolTipText = "ClickOnce обновление загрузить не удалось.";
						statusLabel.Image = Properties.Resources.error.ToBitmap();
					}
					else
					{
						// These three checks are separate ifs, but each one tests a different
						// value of the same state, so at most one of them applies.
						if (clickOnceHelper.UpdateCheckingState == UpdateCheckingState.Failed)
						{
							statusLabel.ToolTipText = "Проверить наличие ClickOnce обновлений не удалось";
							statusLabel.Image = Properties.Resources.error.ToBitmap();
						}
						if (clickOnceHelper.UpdateCheckingState == UpdateCheckingState.Checking)
						{
							statusLabel.ToolTipText = "Проверка наличия ClickOnce обновлений...";
							statusLabel.Image = Properties.Resources.help.ToBitmap();
						}
						if (clickOnceHelper.UpdateCheckingState == UpdateCheckingState.Available)
						{
							if (clickOnceHelper.UpdateInstallationState == UpdateInstallationState.Available)
							{
								statusLabel.ToolTipText = "ClickOnce обновление найдено. Пожалуйста, установите новую версию.";
								statusLabel.Image = Properties.Resources.help.ToBitmap();
							}
						}
					}
					// The image this icon showed before is disposed once it is replaced.
					if (shownImage != null && shownImage != statusLabel.Image) shownImage.Dispose();
					// ToBitmap makes a new bitmap on every tick, so the old image always differs
					// and is disposed each second.
					shownImage = statusLabel.Image;
					if (!statusLabel.Visible)
					{
						statusLabel.Visible = true;

						// Update forces the strip to repaint at once, so the newly visible icon
						// appears without waiting for the next paint.
						statusLabel.Owner.Update();
					}
				}
				else
				{
					if (statusLabel.Visible)
						statusLabel.Visible = false;
				}
			}
			catch (Exception ex)
			{
				// Exceptions are traced and swallowed so one failing tick does not stop later
				// ticks.
				TraceHlp2.WriteException(ex);
			}
		}

		void statusLabel_MouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				// The restart item and its separator are shown only after an update has been
				// applied. The check item is always shown.
				if (clickOnceHelper.UpdateInstallationState == UpdateInstallationState.Applied)
				{
					перезагрузитьToolStripMenuItem.Visible = true;
					toolStripMenuItemSeparator.Visible = true;
				}
				else
				{
					перезагрузитьToolStripMenuItem.Visible = false;
					toolStripMenuItemSeparator.Visible = false;

				}
				Point point = e.Location;
				// e.Location is relative to the label, so the label's position in the strip is
				// added. For example, a click at (3,4) on a label at (120,2) gives (123,6), which
				// is then turned into screen coordinates.
				point.Offset(statusLabel.Bounds.Location);
				contextMenu.Show(statusLabel.Owner.PointToScreen(point));
			}
		}

		private void перезагрузитьToolStripMenuItem_Click(object sender, EventArgs e)
		{
			Application.Restart();
		}

		private void проверитьОбновлениеToolStripMenuItem_Click(object sender, EventArgs e)
		{
			clickOnceHelper.CheckForUpdate();
		}
	}

}
