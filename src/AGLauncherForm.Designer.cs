namespace GaldaBex
{
    partial class AGLauncherForm
    {
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Panel PA_MAIN;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Button button3;
        private System.Windows.Forms.WebBrowser preloadWB;

        private void InitializeComponent()
        {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AGLauncherForm));
			this.PA_MAIN = new System.Windows.Forms.Panel();
			this.button2 = new System.Windows.Forms.Button();
			this.button3 = new System.Windows.Forms.Button();
			this.button1 = new System.Windows.Forms.Button();
			this.preloadWB = new System.Windows.Forms.WebBrowser();
			this.PA_MAIN.SuspendLayout();
			this.SuspendLayout();
			// 
			// PA_MAIN
			// 
			this.PA_MAIN.Controls.Add(this.button2);
			this.PA_MAIN.Controls.Add(this.button3);
			this.PA_MAIN.Controls.Add(this.button1);
			this.PA_MAIN.Dock = System.Windows.Forms.DockStyle.Fill;
			this.PA_MAIN.Location = new System.Drawing.Point(0, 0);
			this.PA_MAIN.Name = "PA_MAIN";
			this.PA_MAIN.Size = new System.Drawing.Size(1264, 682);
			this.PA_MAIN.TabIndex = 5;
			// 
			// button2
			// 
			this.button2.Location = new System.Drawing.Point(12, 70);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(75, 23);
			this.button2.TabIndex = 1;
			this.button2.Text = "ExecuteJs";
			this.button2.UseVisualStyleBackColor = true;
			this.button2.Visible = false;
			this.button2.Click += new System.EventHandler(this.button2_Click);
			// 
			// button3
			// 
			this.button3.Location = new System.Drawing.Point(12, 12);
			this.button3.Name = "button3";
			this.button3.Size = new System.Drawing.Size(75, 23);
			this.button3.TabIndex = 0;
			this.button3.Text = "Dev Info";
			this.button3.UseVisualStyleBackColor = true;
			this.button3.Click += new System.EventHandler(this.button1_Click);
			// 
			// button1
			// 
			this.button1.Location = new System.Drawing.Point(12, 41);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(75, 23);
			this.button1.TabIndex = 0;
			this.button1.Text = "GPU Info";
			this.button1.UseVisualStyleBackColor = true;
			this.button1.Visible = false;
			this.button1.Click += new System.EventHandler(this.button1_Click_1);
			// 
			// preloadWB
			// 
			this.preloadWB.Dock = System.Windows.Forms.DockStyle.Fill;
			this.preloadWB.Location = new System.Drawing.Point(0, 0);
			this.preloadWB.MinimumSize = new System.Drawing.Size(20, 20);
			this.preloadWB.Name = "preloadWB";
			this.preloadWB.Size = new System.Drawing.Size(1264, 682);
			this.preloadWB.TabIndex = 6;
			this.preloadWB.Visible = false;
			// 
			// AGLauncherForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(1264, 682);
			this.Controls.Add(this.preloadWB);
			this.Controls.Add(this.PA_MAIN);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.KeyPreview = true;
			this.Name = "AGLauncherForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.PA_MAIN.ResumeLayout(false);
			this.ResumeLayout(false);

        }

    }
}
