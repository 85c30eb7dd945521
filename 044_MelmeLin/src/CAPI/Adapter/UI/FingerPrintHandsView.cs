using MelmeLin.CAPI.Adapter.Properties;
using MelmeLin.Common;
using MelmeLin.Common.Bio;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using log4net;

namespace MelmeLin.CAPI.Adapter.UI
{
    public partial class FingerPrintHandsView : UserControl
    {
        #region Definitions
        /// <summary>
        /// Событие для отслеживания получения новых данных со сканера.
        /// </summary>
        public event Action<IFingerInfo> OnSelectedFingerChanged;

        /// <summary>
        /// Событие для отслеживания выбора пальца.
        /// </summary>
        public event Action<Int32> OnSelectedNumberFingerChanged;
        #endregion


        #region Fields
        private static readonly ILog logger = LogManager.GetLogger(typeof (FingerPrintHandsView));

        // Фона кнопок с пальцами
        private static readonly Color ButtonBackColor = Color.FromArgb(255, 215, 228, 242);

        // Переменная содержащая какой из пальцев слинкован с событием
        private Int32 _selectedFingerNumber = -1;

        private IFingerInfo[] _fingers;
        #endregion


        #region Init DevComponents
        public FingerPrintHandsView()
        {
            InitializeComponent();
        }
        #endregion


        #region Public Indexers
        //Set/Get выбранный номер пальца
        public Int32 SelectedFingerNumber
        {
            get { return _selectedFingerNumber; }
            set
            {
                _selectedFingerNumber = value;
                // Checking the button raises CheckedChanged, which reads the number back from the
                // Tag and raises both events.
                SetSelectedFingerNumber(_selectedFingerNumber);
            }
        }
        
        /// <summary>
        /// Текущий выбранный сканер.
        /// </summary>
        public IFingerPrintReader SelectedReader
        {
            get { return cbScaners.SelectedItem as IFingerPrintReader; }
        }

        /// <summary>
        /// Выбран ли палец в настоящее время.
        /// </summary>
        public Boolean IsFingerSelected
        {
            // The range 1 to 10 covers the ten finger buttons. The value -1 means nothing is
            // selected.
            get { return  _selectedFingerNumber > 0 && _selectedFingerNumber <= 10;}
        }
        #endregion


        #region Public Methods
        /// <summary>
        /// Инициализация контрола
        /// </summary>
        /// <param name="readers">Список доступных сканеров</param>
        public void Init(IFingerPrintReader[] readers)
        {
            Controls.OfType<RadioButton>().ToList().ForEach(b => b.BackColor = ButtonBackColor);
            selectedFinger.BackColor = ButtonBackColor;
            cbScaners.Items.Clear();
            foreach (var reader in readers)
            {
                cbScaners.Items.Add(reader);
            }

            if (readers.Any())
            {
                // Preselects the first reader so SelectedReader is set. With no readers,
                // SelectedReader returns null.
                cbScaners.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Выводит на экран фото папечатка
        /// </summary>
        /// <param name="image">Изображение с отпечатком</param>
        public void ImagePreview(Image image)
        {
            Helpers.InvokeAsync(this, () =>
            {
                try
                {
                    // The thumbnail is stretched to the box size, so the aspect ratio is not kept.
                    pbFingerPrint.Image = image.GetThumbnailImage(pbFingerPrint.Width, pbFingerPrint.Height, null,
                        IntPtr.Zero);
                    pbFingerPrint.Refresh();
                }
                catch (Exception ex)
                {
                    logger.Debug("ImagePreview", ex);
                    // Rethrown after logging so the failure still reaches the caller of the
                    // delegate.
                    throw;
                }
            });
        }

        /// <summary>
        /// Очищает поле фото-отпечатка
        /// </summary>
        public void ClearImage()
        {
            Helpers.InvokeAsync(this, () =>
            {
                pbFingerPrint.Image = null;
                pbFingerPrint.Refresh();
            });
        }

        /// <summary>
        /// Выводит информацию о действии в поле экрана
        /// </summary>
        /// <param name="info">Текст для выведения</param>
        /// <param name="isAlert">Выводить ли ошибку</param>
        public void SetProcessInfo(string info, Boolean isAlert = false)
        {
            Helpers.InvokeAsync(this, () =>
            {
                lblActionInfo.ForeColor = isAlert ? Color.Red : Color.Blue;
                lblActionInfo.Text = info;
            });
        }

        /// <summary>
        /// Метод обновляет состояние контрола
        /// </summary>
        /// <param name="isRun">Признак активации контрола</param>
        public void UpdateControlStates(Boolean isRun)
        {
            Helpers.InvokeAsync(this, () =>
            {
                // The scanner list and finger buttons are disabled together while a scan runs.
                cbScaners.Enabled = !isRun;
                SetState( !isRun );
            });
        }
        
        /// <summary>
        /// Блокировка списка пальцев и фотографии отпечатков
        /// </summary>
        public void SetBioLock()
        {
            Helpers.InvokeAsync(this, () =>
            {
                selectedFinger.Visible = false;
                Controls.OfType<RadioButton>().ToList().ForEach(b => b.Visible = false);
                cbScaners.Enabled = false;
            });
        }
        
        /// <summary>
        /// Обновляет список пальцев
        /// </summary>
        /// <param name="templates"> templates by fingers</param>
        public void UpdateByExistTemplate(Dictionary<int, IEnrollTemplate> templates)
        {
            // Only the keys are used, as finger numbers 1 to 10. Keys without a button are
            // ignored.
            var fingers = templates.Select(t => t.Key).ToList();
            foreach (var finger in fingers)
            {
                var btn = GetSelectedButton(finger);
                if (btn != null)
                    btn.Visible = false;
            }
        }

        /// <summary>
        /// Переключает состояние контрола
        /// </summary>
        /// <param name="state">Признак доступности видимости кнопок</param>
        public void SetState(Boolean state)
        {
            // The marker is hidden first so it reappears only when a finger is chosen and the
            // buttons are hidden.
            selectedFinger.Visible = false;
            Controls.OfType<RadioButton>().ToList().ForEach(b => b.Visible = state);
            if ( _selectedFingerNumber != -1 )
            {
                var btn = GetSelectedButton(_selectedFingerNumber);
                if ( btn != null )
                {
                    selectedFinger.Location = btn.Location;
                }

                // When the buttons are hidden, the marker stands in for the chosen one at that
                // button's position.
                selectedFinger.Visible = !state;
            }
        }

        /// <summary>
        /// Обновляет список пальцев для верификации
        /// </summary>
        /// <param name="fingers">Список идентификаторов пальцев для верификации</param>
        public void SetAuthFingerInfo(IFingerInfo[] fingers)
        {
            // Every button is hidden and unchecked before the listed ones are shown. A null or
            // empty list leaves none visible.
            var buttons = Controls.OfType<RadioButton>().ToList();
            buttons.ForEach(b =>
            {
                b.Visible = false;
                b.Checked = false;
            });

            _fingers = fingers;
            if (fingers == null)
                return;
            
            for (int i=0; i<fingers.Length; i++)
            {
                // Button names are one-based while FingerIndex is zero-based. For example,
                // FingerIndex 0 shows radioButton1 and FingerIndex 9 shows radioButton10. Indexes
                // with no matching button are skipped.
                var buttonName = string.Format("radioButton{0}", (int)fingers[i].FingerIndex + 1);
                var button = buttons.FirstOrDefault(b => b.Name == buttonName);
                if (button != null)
                    button.Visible = true;
            }
        }
        
        /// <summary>
        /// Возвращает выбранный палец.
        /// </summary>
        public IFingerInfo GetSelectedFingerInfo()
        {
            // Uses the same one-based mapping as SetAuthFingerInfo. Returns null when no enrolled
            // finger matches the current number.
            if (_fingers == null)
                return null;
            return _fingers.FirstOrDefault(f => (int)f.FingerIndex + 1 == _selectedFingerNumber);
        }
        #endregion


        #region Private Methods
        /// <summary>
        /// Устанавливает отмеченный палец по переданному номеру
        /// </summary>
        /// <param name="numberFinger">Номер пальца</param>
        protected void SetSelectedFingerNumber(int numberFinger)
        {
            Helpers.InvokeAsync(this, () =>
            {
                var checkBox = GetSelectedButton(numberFinger);
                if (checkBox == null)
                    return;

                checkBox.Checked = true;
            });
        }

        /// <summary>
        /// Возвращает RadioButton для переданного номера пальца
        /// </summary>
        /// <param name="numberFinger">Номер пальца</param>
        /// <returns>RadioButton для заданного номера пальца</returns>
        private RadioButton GetSelectedButton(int numberFinger)
        {
            // Searches child controls by name. A number outside 1 to 10, such as -1, gives null.
            return Controls.Find(string.Format("radioButton{0}", numberFinger), true).FirstOrDefault() as RadioButton;
        }
        #endregion


        #region Event Handlers
        // Обработчик перехвата события при выборе пальца
        private void radioButtons_CheckedChanged(object sender, EventArgs e)
        {
            var rb = sender as RadioButton;
            // CheckedChanged fires for both the button being unchecked and the one being checked.
            // Only the newly checked button gets past this point, so each selection raises the
            // events once.
            if (rb == null || rb.Tag == null || !rb.Checked)
                return;

            // The Tag holds the same number as the button's name suffix. Both must stay equal,
            // because lookups use the name and the selection uses the Tag.
            _selectedFingerNumber = Convert.ToInt32(rb.Tag);

            // Subscribers receive null when the chosen number has no entry in the array passed to
            // SetAuthFingerInfo.
            if (OnSelectedFingerChanged != null)
                OnSelectedFingerChanged( GetSelectedFingerInfo() );

            if (OnSelectedNumberFingerChanged != null)
                OnSelectedNumberFingerChanged(_selectedFingerNumber);
        }
        #endregion
    }
}
