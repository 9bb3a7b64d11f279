namespace PelviTo
{
    partial class Updater
    {
        private System.ComponentModel.IContainer components = null;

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
            this.components = new System.ComponentModel.Container();
            this.label1 = new System.Windows.Forms.Label();
            this.pbMain = new System.Windows.Forms.ProgressBar();
            this.txtError = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.lblAction = new System.Windows.Forms.Label();
            this.btnErrorRun = new System.Windows.Forms.Button();
            this.Dialer = new DotRas.RasDialer(this.components);
            this.AllUsersPhoneBook = new DotRas.RasPhoneBook(this.components);
            this.btnLogin = new System.Windows.Forms.Button();
            this.btnCancelAutoLogin = new System.Windows.Forms.Button();
            this.btnReinstall = new System.Windows.Forms.Button();
            this.btnForceUpdate = new System.Windows.Forms.Button();
            this.lblAutoLoginContdown = new System.Windows.Forms.Label();
            this.gbExtraAction = new System.Windows.Forms.GroupBox();
            this.gbExtraAction.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.label1.Location = new System.Drawing.Point(38, 8);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(273, 29);
            this.label1.TabIndex = 0;
            this.label1.Text = "Дождитесь окончания";
            // 
            // pbMain
            // 
            this.pbMain.Location = new System.Drawing.Point(5, 56);
            this.pbMain.Name = "pbMain";
            this.pbMain.Size = new System.Drawing.Size(332, 23);
            this.pbMain.TabIndex = 1;
            // 
            // txtError
            // 
            this.txtError.Location = new System.Drawing.Point(5, 256);
            this.txtError.Multiline = true;
            this.txtError.Name = "txtError";
            this.txtError.ReadOnly = true;
            this.txtError.Size = new System.Drawing.Size(332, 132);
            this.txtError.TabIndex = 5;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.label2.Location = new System.Drawing.Point(12, 233);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(73, 20);
            this.label2.TabIndex = 6;
            this.label2.Text = "Ошибки:";
            // 
            // lblAction
            // 
            this.lblAction.AutoSize = true;
            this.lblAction.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lblAction.Location = new System.Drawing.Point(2, 37);
            this.lblAction.Name = "lblAction";
            this.lblAction.Size = new System.Drawing.Size(284, 16);
            this.lblAction.TabIndex = 7;
            this.lblAction.Text = "Текущее действие: Проверка обновлений";
            // 
            // btnErrorRun
            // 
            this.btnErrorRun.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.btnErrorRun.Location = new System.Drawing.Point(43, 406);
            this.btnErrorRun.Name = "btnErrorRun";
            this.btnErrorRun.Size = new System.Drawing.Size(268, 50);
            this.btnErrorRun.TabIndex = 8;
            this.btnErrorRun.Text = "Запустить не смотря на ошибки";
            this.btnErrorRun.UseVisualStyleBackColor = true;
            this.btnErrorRun.Visible = false;
            this.btnErrorRun.Click += new System.EventHandler(this.btnErrorRun_Click);
            // 
            // Dialer
            // 
            this.Dialer.AllowUseStoredCredentials = true;
            this.Dialer.Credentials = null;
            this.Dialer.EapOptions = new DotRas.RasEapOptions(false, false, false);
            this.Dialer.HangUpPollingInterval = 0;
            this.Dialer.Options = new DotRas.RasDialOptions(false, false, false, false, false, false, false, false, false, false);
            // 
            // btnLogin
            // 
            this.btnLogin.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.btnLogin.Location = new System.Drawing.Point(43, 109);
            this.btnLogin.Name = "btnLogin";
            this.btnLogin.Size = new System.Drawing.Size(102, 37);
            this.btnLogin.TabIndex = 9;
            this.btnLogin.Text = "Войти";
            this.btnLogin.UseVisualStyleBackColor = true;
            this.btnLogin.Visible = false;
            this.btnLogin.Click += new System.EventHandler(this.btnLogin_Click);
            // 
            // btnCancelAutoLogin
            // 
            this.btnCancelAutoLogin.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.btnCancelAutoLogin.Location = new System.Drawing.Point(184, 109);
            this.btnCancelAutoLogin.Name = "btnCancelAutoLogin";
            this.btnCancelAutoLogin.Size = new System.Drawing.Size(127, 37);
            this.btnCancelAutoLogin.TabIndex = 10;
            this.btnCancelAutoLogin.Text = "Отменить вход";
            this.btnCancelAutoLogin.UseVisualStyleBackColor = true;
            this.btnCancelAutoLogin.Visible = false;
            this.btnCancelAutoLogin.Click += new System.EventHandler(this.btnCancelAutoLogin_Click);
            // 
            // btnReinstall
            // 
            this.btnReinstall.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.btnReinstall.ForeColor = System.Drawing.Color.Red;
            this.btnReinstall.Location = new System.Drawing.Point(181, 14);
            this.btnReinstall.Name = "btnReinstall";
            this.btnReinstall.Size = new System.Drawing.Size(145, 42);
            this.btnReinstall.TabIndex = 12;
            this.btnReinstall.Text = "Переустановка программы";
            this.btnReinstall.UseVisualStyleBackColor = true;
            this.btnReinstall.Click += new System.EventHandler(this.btnReinstall_Click);
            // 
            // btnForceUpdate
            // 
            this.btnForceUpdate.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.btnForceUpdate.ForeColor = System.Drawing.Color.Goldenrod;
            this.btnForceUpdate.Location = new System.Drawing.Point(7, 14);
            this.btnForceUpdate.Name = "btnForceUpdate";
            this.btnForceUpdate.Size = new System.Drawing.Size(154, 42);
            this.btnForceUpdate.TabIndex = 11;
            this.btnForceUpdate.Text = "Принудительное обновление";
            this.btnForceUpdate.UseVisualStyleBackColor = true;
            this.btnForceUpdate.Click += new System.EventHandler(this.btnForceUpdate_Click);
            // 
            // lblAutoLoginContdown
            // 
            this.lblAutoLoginContdown.AutoSize = true;
            this.lblAutoLoginContdown.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lblAutoLoginContdown.Location = new System.Drawing.Point(109, 90);
            this.lblAutoLoginContdown.Name = "lblAutoLoginContdown";
            this.lblAutoLoginContdown.Size = new System.Drawing.Size(85, 16);
            this.lblAutoLoginContdown.TabIndex = 13;
            this.lblAutoLoginContdown.Text = "Вход через:";
            this.lblAutoLoginContdown.Visible = false;
            // 
            // gbExtraAction
            // 
            this.gbExtraAction.Controls.Add(this.btnForceUpdate);
            this.gbExtraAction.Controls.Add(this.btnReinstall);
            this.gbExtraAction.Enabled = false;
            this.gbExtraAction.Location = new System.Drawing.Point(5, 168);
            this.gbExtraAction.Name = "gbExtraAction";
            this.gbExtraAction.Size = new System.Drawing.Size(332, 62);
            this.gbExtraAction.TabIndex = 14;
            this.gbExtraAction.TabStop = false;
            this.gbExtraAction.Text = "Нажмите кнопку \"Отменить вход\" что бы активировать";
            this.gbExtraAction.Visible = false;
            // 
            // Updater
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(340, 468);
            this.Controls.Add(this.gbExtraAction);
            this.Controls.Add(this.lblAutoLoginContdown);
            this.Controls.Add(this.btnCancelAutoLogin);
            this.Controls.Add(this.btnLogin);
            this.Controls.Add(this.btnErrorRun);
            this.Controls.Add(this.lblAction);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.txtError);
            this.Controls.Add(this.pbMain);
            this.Controls.Add(this.label1);
            this.Name = "Updater";
            this.ShowInTaskbar = false;
            this.Text = "TT Launcher";
            this.Shown += new System.EventHandler(this.Updater_Shown);
            this.gbExtraAction.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ProgressBar pbMain;
        private System.Windows.Forms.TextBox txtError;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label lblAction;
        private System.Windows.Forms.Button btnErrorRun;
        private DotRas.RasDialer Dialer;
        private DotRas.RasPhoneBook AllUsersPhoneBook;
        private System.Windows.Forms.Button btnLogin;
        private System.Windows.Forms.Button btnCancelAutoLogin;
        private System.Windows.Forms.Button btnReinstall;
        private System.Windows.Forms.Button btnForceUpdate;
        private System.Windows.Forms.Label lblAutoLoginContdown;
        private System.Windows.Forms.GroupBox gbExtraAction;
    }
}
