/*
 * Lets the user choose whether the computer reaches the server online or by phone when a
 * challenge-response request is created. The constructor can disable the online option, and on
 * Next the chosen button is written into the CR parameters of the token wizard context. That
 * context is taken from the hosting wizard, so the page must be hosted by an IWizard before Next
 * is pressed.
 */
using System.ComponentModel;
using System.Windows.Forms;

using MelmeLin.Common.UI.Localization;
using MelmeLin.Common.Tokens;
using SYRERIX.WizardFramework;

using SYRERIX.Common.Tracing;

namespace MelmeLin.Common.UI.Wizards.Tokens
{
    /// <summary>
    /// Страница для выбора способа соединения компьютера с сервером при создании запроса CR-сценариев.
    /// </summary>
    public class ChallengeResponseConnectionModePage : CustomPage
    { 
        /// <summary>
        /// Конструктор.
        /// </summary>
        [Trace]
        public ChallengeResponseConnectionModePage(bool enableOnline)
        {
            InitializeComponent();
            if (!enableOnline)
            {
                rbOnline.Enabled = false;
                // The designer checks rbOnline by default, so disabling it alone would leave it
                // selected; checking rbPhone clears rbOnline because both sit in groupBox1.
                rbPhone.Checked = true;
            }
        }

        /// <summary>
        /// Метод, который вызывается при нажатии на кнопку "Далее".
        /// </summary>
        /// <param name="NextIndex">Индекс следующей страницы (куда будет осуществлён переход по нажатию на кнопку "Далее")</param>
        [Trace]
        public override void OnNext(ref int NextIndex)
        {
            // With only two buttons, anything other than online is stored as ByPhone.
            WizardContext.CRParams.ConnectionMode =
                rbOnline.Checked ? CRConnectionMode.Online : CRConnectionMode.ByPhone;
        }

        /// <summary>
        /// Контекст визарда.
        /// </summary>
        [Trace]
        public TokenWizardContext WizardContext
        {
            // The cast throws InvalidCastException if the hosting wizard does not implement
            // IWizard.
            get { return ((IWizard)Wizard).TokenWizardContext; }
        }

        /// <summary>
        /// Выполняет определенные задачи приложения, связанные со освобождением, высвобождением или сбросом неуправляемых ресурсов.
        /// </summary>
        /// <param name="disposing">Флаг, определяющий, требуется освободить неуправляемые ресурсы.</param>
        [Trace]
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private IContainer components = null;

        /// <summary>
        /// Инициализирует компоненты страницы.
        /// </summary>
        [Trace]
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new ComponentResourceManager(typeof(ChallengeResponseConnectionModePage));
            this.rbOnline = new System.Windows.Forms.RadioButton();
            this.rbPhone = new System.Windows.Forms.RadioButton();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxImage)).BeginInit();
            this.panelPlaceholder.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelHint
            // 
            resources.ApplyResources(this.labelHint, "labelHint");
            // 
            // labelDescription
            // 
            resources.ApplyResources(this.labelDescription, "labelDescription");
            // 
            // panelPlaceholder
            // 
            this.panelPlaceholder.Controls.Add(this.groupBox1);
            // 
            // rbOnline
            // 
            resources.ApplyResources(this.rbOnline, "rbOnline");
            this.rbOnline.Checked = true;
            this.rbOnline.Name = "rbOnline";
            this.rbOnline.TabStop = true;
            this.rbOnline.UseVisualStyleBackColor = true;
            // 
            // rbPhone
            // 
            resources.ApplyResources(this.rbPhone, "rbPhone");
            this.rbPhone.Name = "rbPhone";
            this.rbPhone.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.rbOnline);
            this.groupBox1.Controls.Add(this.rbPhone);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // ChallengeResponseConnectionModePage
            // 
            resources.ApplyResources(this, "$this");
            this.Name = "ChallengeResponseConnectionModePage";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxImage)).EndInit();
            this.panelPlaceholder.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Both buttons share groupBox1, which makes them mutually exclusive.
        /// </summary>
        private RadioButton rbOnline;
        private RadioButton rbPhone;
        private GroupBox groupBox1;
        private Label label2;
        private Label label1;
    }
}
