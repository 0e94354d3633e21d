using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


namespace AdvancedSystemProtector.Forms
{
	public partial class frmSubmitFeedback
	{
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components is object)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			OKButton = new System.Windows.Forms.Button {
				Location = new System.Drawing.Point(489, 382),
				Name = "OKButton",
				Size = new System.Drawing.Size(105, 23),
				TabIndex = 0,
				Text = "OKButton",
				UseCompatibleTextRendering = true,
				UseVisualStyleBackColor = true
			};
			OKButton.Click += new System.EventHandler(cmdOkay_Click);
			m_TopLeft = new System.Windows.Forms.PictureBox {
				Image = AdvancedSystemProtector.Properties.Resources.Top_Left_Corner,
				Location = new System.Drawing.Point(0, 0),
				Name = "m_TopLeft",
				Size = new System.Drawing.Size(6, 28),
				TabIndex = 8,
				TabStop = false
			};
			m_TopRight = new System.Windows.Forms.PictureBox {
				Image = AdvancedSystemProtector.Properties.Resources.Top_Right_Corner,
				Location = new System.Drawing.Point(612, 0),
				Name = "m_TopRight",
				Size = new System.Drawing.Size(6, 28),
				TabIndex = 10,
				TabStop = false
			};
			m_LeftPanel = new System.Windows.Forms.PictureBox {
				BackColor = System.Drawing.Color.Transparent,
				Location = new System.Drawing.Point(0, 27),
				Name = "m_LeftPanel",
				Size = new System.Drawing.Size(6, 394),
				SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage,
				TabIndex = 11,
				TabStop = false
			};
			m_RightPanel = new System.Windows.Forms.PictureBox {
				Location = new System.Drawing.Point(612, 27),
				Name = "m_RightPanel",
				Size = new System.Drawing.Size(6, 394),
				TabIndex = 12,
				TabStop = false
			};
			m_BottomLeft = new System.Windows.Forms.PictureBox {
				Location = new System.Drawing.Point(0, 421),
				Name = "m_BottomLeft",
				Size = new System.Drawing.Size(6, 6),
				TabIndex = 13,
				TabStop = false
			};
			m_BottomMiddle = new System.Windows.Forms.PictureBox {
				BackColor = System.Drawing.Color.Transparent,
				BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch,
				Location = new System.Drawing.Point(6, 421),
				Name = "m_BottomMiddle",
				Size = new System.Drawing.Size(606, 6),
				TabIndex = 14,
				TabStop = false
			};
			m_BottomRight = new System.Windows.Forms.PictureBox {
				Location = new System.Drawing.Point(612, 421),
				Name = "m_BottomRight",
				Size = new System.Drawing.Size(6, 6),
				TabIndex = 15,
				TabStop = false
			};
			pnlTop = new System.Windows.Forms.Panel {
				BackColor = System.Drawing.Color.Transparent,
				BackgroundImage = AdvancedSystemProtector.Properties.Resources.top_middle,
				Location = new System.Drawing.Point(6, 0),
				Name = "pnlTop",
				Size = new System.Drawing.Size(606, 28),
				TabIndex = 1
			};
			m_ProductImage = new System.Windows.Forms.PictureBox {
				Location = new System.Drawing.Point(9, 7),
				Name = "m_ProductImage",
				Size = new System.Drawing.Size(16, 16),
				TabIndex = 18,
				TabStop = false
			};
			ccmdClose = new System.Windows.Forms.cButton {
				DialogResult = System.Windows.Forms.DialogResult.None,
				DisabledFont = null,
				DisabledForeColor = System.Drawing.Color.Empty,
				DisabledIcon = null,
				DisabledImage = null,
				DownFont = null,
				DownForeColor = System.Drawing.Color.Empty,
				DownIcon = null,
				DownImage = AdvancedSystemProtector.Properties.Resources.btn_close_d,
				HoverFont = null,
				HoverForeColor = System.Drawing.Color.Empty,
				HoverIcon = null,
				HoverImage = AdvancedSystemProtector.Properties.Resources.btn_close_h,
				IconLeft = 0f,
				IconTop = 0f,
				Location = new System.Drawing.Point(575, 5),
				Name = "ccmdClose",
				NormalFont = null,
				NormalForeColor = System.Drawing.Color.Empty,
				NormalIcon = null,
				NormalImage = AdvancedSystemProtector.Properties.Resources.btn_close_n,
				Size = new System.Drawing.Size(31, 17),
				TabIndex = 18,
				TabStop = false,
				TextLeft = 0f,
				TextTop = 0f,
				UseIconLeft = false,
				UseIconTop = false,
				UseTextLeft = false,
				UseTextTop = false
			};
			ccmdClose.Click += new System.EventHandler(cmdCancel_Click);
			pnlTop.Controls.Add(m_ProductImage);
			pnlTop.Controls.Add(ccmdClose);
			m_BackgroundWorker_Feedback = new System.ComponentModel.BackgroundWorker();
			m_BackgroundWorker_Feedback.DoWork += new System.ComponentModel.DoWorkEventHandler(OnSubmitSample);
			m_BackgroundWorker_Feedback.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(WorkerCompleted);
			pnlPleaseWait = new System.Windows.Forms.Panel {
				Location = new System.Drawing.Point(19, 365),
				Name = "pnlPleaseWait",
				Size = new System.Drawing.Size(355, 48),
				TabIndex = 19
			};
			m_Picture_Please_Wait = new System.Windows.Forms.PictureBox {
				Location = new System.Drawing.Point(14, 7),
				Name = "m_Picture_Please_Wait",
				Size = new System.Drawing.Size(25, 36),
				TabIndex = 18,
				TabStop = false
			};
			m_PleaseWaitMessage = new System.Windows.Forms.cLabel {
				AlternateFont = null,
				AutoSize = true,
				Location = new System.Drawing.Point(46, 18),
				MainFont = null,
				Name = "m_PleaseWaitMessage",
				Size = new System.Drawing.Size(155, 18),
				TabIndex = 17,
				Text = "m_PleaseWaitMessage",
				UseCompatibleTextRendering = true
			};
			pnlPleaseWait.Controls.Add(m_Picture_Please_Wait);
			pnlPleaseWait.Controls.Add(m_PleaseWaitMessage);
			m_Header = new ScanEngine.UIControls.TransparentLabel {
				Font = new Font(System.Drawing.FontFamily.GenericSansSerif, 12f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel),
				ForeColor = System.Drawing.Color.White,
				Location = new System.Drawing.Point(37, 8),
				Name = "m_Header",
				Size = new System.Drawing.Size(524, 19),
				TabIndex = 16,
				TabStop = false,
				Text = "m_Header"
			};
			m_Info = new System.Windows.Forms.cLabel {
				AlternateFont = null,
				AutoEllipsis = true,
				Location = new System.Drawing.Point(26, 39),
				MainFont = null,
				Name = "m_Info",
				Size = new System.Drawing.Size(562, 46),
				TabIndex = 7,
				Text = "m_Info",
				UseCompatibleTextRendering = true
			};
			m_MainPanel = new CustomPanel {
				BackColor = System.Drawing.Color.WhiteSmoke,
				BorderColor = System.Drawing.Color.DarkGray,
				BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle,
				Curvature = 1,
				Location = new System.Drawing.Point(25, 91),
				Name = "m_MainPanel",
				Size = new System.Drawing.Size(569, 267),
				TabIndex = 0
			};
			brwsBtn = new System.Windows.Forms.Button {
				Location = new System.Drawing.Point(520, 52),
				Name = "brwsBtn",
				Size = new System.Drawing.Size(29, 23),
				TabIndex = 0,
				Text = "brwsBtn",
				UseVisualStyleBackColor = true
			};
			brwsBtn.Click += new System.EventHandler(cmdBrowse_Click);
			rtbComments = new System.Windows.Forms.RichTextBox {
				Location = new System.Drawing.Point(21, 161),
				MaxLength = 255,
				Name = "rtbComments",
				Size = new System.Drawing.Size(528, 87),
				TabIndex = 2,
				Text = ""
			};
			m_FileName = new System.Windows.Forms.TextBox {
				Location = new System.Drawing.Point(180, 54),
				Name = "m_FileName",
				ReadOnly = true,
				Size = new System.Drawing.Size(334, 21),
				TabIndex = 5
			};
			m_EmailAddress = new System.Windows.Forms.TextBox {
				Location = new System.Drawing.Point(180, 88),
				Name = "m_EmailAddress",
				Size = new System.Drawing.Size(369, 21),
				TabIndex = 1
			};
			m_Comments = new System.Windows.Forms.cLabel {
				AlternateFont = null,
				AutoSize = true,
				ForeColor = System.Drawing.SystemColors.HotTrack,
				Location = new System.Drawing.Point(18, 138),
				MainFont = null,
				Name = "m_Comments",
				Size = new System.Drawing.Size(184, 18),
				TabIndex = 3,
				Text = "m_Comments",
				UseCompatibleTextRendering = true
			};
			m_YourName = new System.Windows.Forms.cLabel {
				AlternateFont = null,
				Location = new System.Drawing.Point(18, 57),
				MainFont = null,
				Name = "m_YourName",
				Size = new System.Drawing.Size(156, 28),
				TabIndex = 2,
				Text = "m_YourName",
				UseCompatibleTextRendering = true
			};
			m_YourEmail = new System.Windows.Forms.cLabel {
				AlternateFont = null,
				Location = new System.Drawing.Point(18, 94),
				MainFont = null,
				Name = "m_YourEmail",
				Size = new System.Drawing.Size(156, 34),
				TabIndex = 1,
				Text = "m_YourEmail",
				UseCompatibleTextRendering = true
			};
			m_UrlLabel = new System.Windows.Forms.cLabel {
				AlternateFont = null,
				ForeColor = System.Drawing.SystemColors.HotTrack,
				Location = new System.Drawing.Point(18, 12),
				MainFont = null,
				Name = "m_UrlLabel",
				Size = new System.Drawing.Size(531, 29),
				TabIndex = 0,
				Text = "m_UrlLabel",
				UseCompatibleTextRendering = true
			};
			m_MainPanel.Controls.Add(brwsBtn);
			m_MainPanel.Controls.Add(rtbComments);
			m_MainPanel.Controls.Add(m_FileName);
			m_MainPanel.Controls.Add(m_EmailAddress);
			m_MainPanel.Controls.Add(m_Comments);
			m_MainPanel.Controls.Add(m_YourName);
			m_MainPanel.Controls.Add(m_YourEmail);
			m_MainPanel.Controls.Add(m_UrlLabel);
			m_SubmitReport = new System.ComponentModel.BackgroundWorker();
			m_SubmitReport.DoWork += new System.ComponentModel.DoWorkEventHandler(OnSubmitFalsePositive);
			m_SubmitReport.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(MRF_WorkerCompleted);
			this.AutoScaleDimensions = new System.Drawing.SizeF(7f, 15f);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(618, 427);
			this.Controls.Add(pnlPleaseWait);
			this.Controls.Add(m_Header);
			this.Controls.Add(m_BottomRight);
			this.Controls.Add(m_BottomMiddle);
			this.Controls.Add(m_BottomLeft);
			this.Controls.Add(m_RightPanel);
			this.Controls.Add(m_LeftPanel);
			this.Controls.Add(m_TopRight);
			this.Controls.Add(m_TopLeft);
			this.Controls.Add(m_Info);
			this.Controls.Add(OKButton);
			this.Controls.Add(m_MainPanel);
			this.Controls.Add(pnlTop);
			this.Font = new Font(System.Drawing.FontFamily.GenericSansSerif, 12f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "frmSubmitFeedback";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "frmSubmitFeedback";
			this.Load += new System.EventHandler(SubmitFeedback_Load);
			this.ResumeLayout(false);
		}
	}
}
