// Stand-in for Microsoft.TeamFoundation.Samples.Ticker.SysTray (outside sample code, not in the
// tree): the tray icon animator of the tray UI (052). Only the members 052 calls: it wraps the
// form's NotifyIcon and keeps the animation clip; the icon itself is not animated here.
using System.Drawing;
using System.Windows.Forms;

namespace Microsoft.TeamFoundation.Samples.Ticker
{
    public class SysTray
    {
        private readonly NotifyIcon m_NotifyIcon;
        private Bitmap m_AnimationClip;

        public SysTray(NotifyIcon notifyIcon)
        {
            m_NotifyIcon = notifyIcon;
        }

        public void SetAnimationClip(Bitmap bitmapStrip)
        {
            m_AnimationClip = bitmapStrip;
        }
    }
}
