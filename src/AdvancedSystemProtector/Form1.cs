/*
 * Starts a background download when the form loads and also declares a small serializable record
 * type. Download makes two synchronous WebClient calls. The first fetches a video-info page for
 * the id, and a regex pulls a token from it. The second request sends that token with the id and
 * saves the response to the given path. Form1_Load swallows any exception from this work, so a
 * failure leaves no trace.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Net;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace AdvancedSystemProtector
{
    public class Form1 : Form
    {
        private System.ComponentModel.IContainer components = null;
        private Button button2;
        private Label label1;
        private Button button1;

        public Form1()
        {
            InitializeComponent();
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            // This runs on load, so opening the form starts a download to this fixed path
            // on a worker thread.
            System.Threading.ThreadPool.QueueUserWorkItem(state =>
            {
                try
                {
                    Download("5o7VEXzoZfI", @"d:\NewVideo.mp4");
                }
                catch (Exception)
                {
                }
            });
        }

        public void Download(string videoID, string newFilePath)
        {
            WebClient client = new WebClient();
            string webPageSource = client.DownloadString(String.Format(@"http://www.youtube.com/get_video_info?&video_id={0}&el=detailpage", videoID));

            // The lookbehind needs "token=" after "&" or "?", and the lookahead stops at
            // "&thumbnail_url". Because ".*" is greedy, the capture runs to the last such marker.
            // With no match, Value is empty and the second request still goes out with an empty t.
            Regex regexToken = new Regex(@"(?<=(&|\?)token=)(.*)(?=(&thumbnail_url))");
            Match match = regexToken.Match(webPageSource);

            string downloadURL = match.Value;

            // The placeholders are reversed: {1} is the video id and {0} is the token.
            client.DownloadFile(String.Format(@"http://www.youtube.com/get_video.php?video_id={1}&t={0}&el=detailpage&ps=default&eurl=&hl=en_GB&noflv=1", downloadURL, videoID), newFilePath);
        }

        private void Form1_Paint(object sender, PaintEventArgs e)
        {

        }

        private void button1_Click(object sender, EventArgs e)
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.button2 = new Button();
            this.label1 = new Label();
            this.button1 = new Button();
            this.SuspendLayout();
            // 
            // button2
            // 
            this.button2.Location = new Point(68, 177);
            this.button2.Name = "button2";
            this.button2.Size = new Size(75, 23);
            this.button2.TabIndex = 1;
            this.button2.Text = "button2";
            this.button2.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(12, 9);
            this.label1.Name = "label1";
            this.label1.Size = new Size(35, 13);
            this.label1.TabIndex = 3;
            this.label1.Text = "label1";
            // 
            // button1
            // 
            this.button1.Location = new Point(149, 163);
            this.button1.Name = "button1";
            this.button1.Size = new Size(75, 23);
            this.button1.TabIndex = 4;
            this.button1.Text = "button1";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new EventHandler(this.button1_Click);
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            this.ClientSize = new Size(284, 264);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.button2);
            this.Name = "Form1";
            this.Text = "Form1";
            this.Load += new EventHandler(this.Form1_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// The "NId" and "NSpyware" keys must match between the deserializing constructor and
        /// GetObjectData, or reading fails.
        /// </summary>
        [Serializable]
        public class cNewDbNew : ISerializable
        {
            public int NId { get; set; }
            public ulong[] NSpyware { get; set; }
            public cNewDbNew()
            {
                NId = 0;
                // A new instance starts with four zeros, while a deserialized one takes whatever
                // length was stored.
                NSpyware = new ulong[4];
            }

            public cNewDbNew(SerializationInfo info, StreamingContext ctxt)
            {
                NId = (int)info.GetInt32("NId");
                NSpyware = (ulong[])info.GetValue("NSpyware", typeof(ulong[]));
            }

            public void GetObjectData(SerializationInfo info, StreamingContext ctxt)
            {
                info.AddValue("NId", NId);
                info.AddValue("NSpyware", NSpyware, typeof(ulong[]));
            }
        }
    }
}
