/*
 * Base form for token wizards that casts the Context entry stored under "TokenWizardContext" to
 * its type, so a derived wizard and its pages share one context object.
 */
using SYRERIX.WizardFramework;
using System.ComponentModel;

namespace MelmeLin.Common.UI.Wizards.Tokens
{
    /// <summary>
    /// 令牌向导基类
    /// </summary>
    public class TokenWizardBase : Wizard
    {
        /// <summary>
        /// 向导上下文
        /// </summary>
        public TokenWizardContext TokenWizardContext
        {
            get { return (TokenWizardContext)this.Context["TokenWizardContext"]; }
        }

        /// <summary>
        /// 初始化
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(TokenWizardBase));
            this.SuspendLayout();
            // 
            // TokenWizardBase
            // 
            resources.ApplyResources(this, "$this");
            this.Name = "TokenWizardBase";
            this.ResumeLayout(false);
        }
    }
}
