using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace MelmeLin.Common.UI.Controls
{
    /// <summary>
    /// Navigation Control for the DataPager example
    /// </summary>
    public partial class DataPager : UserControl
    {
        /// <summary>
        /// Total page count, never below 1 once TotalCount is set.
        /// </summary>
        private int _totalPages = 1;

        private int _totalCount = 1;

        private int _currentPage = 1;

        /// <summary>
        /// 1-based index of the first record on the current page, recomputed by the CurrentPage
        /// setter.
        /// </summary>
        private int _currentPosition = 1;

        private int _pageSize = 50;

        private int[] _pageSizes = { 25, 50, 100 };

        /// <summary>
        /// Raised only by the buttons, the Enter key and a page-size change, never by setting
        /// properties from code. It passes the new page and page size.
        /// </summary>
        public event OnNavigateChangedDelegate NavigateChanged;

        /// <summary>
        /// Initializes a new instance of the <see cref="DataPager"/> class.
        /// </summary>
        public DataPager()
        {
            InitializeComponent();

            // This must run after InitializeComponent, because the CurrentPage setter writes to
            // the child controls.
            CurrentPage = 1;
            UpdateNavigatorEnabledStates();
        }

        /// <summary>
        /// Gets or sets the page sizes.
        /// </summary>
        /// <value>The page sizes.</value>
        public int[] PageSizes
        {
            get { return _pageSizes; }
            set
            {
                // An empty list is rejected here, so the Count() check below always passes.
                if (value == null || value.Length == 0)
                    throw new ArgumentException();

                _pageSizes = value;

                PageSizeComboBox.Items.Clear();

                if (value.Count() > 0)
                {
                    foreach (int pageSize in value)
                    {
                        PageSizeComboBox.Items.Add(pageSize);

                    }
                    PageSizeComboBox.SelectedItem = value[0];
                    PageSize = Convert.ToInt32(PageSizeComboBox.Items[0]);
                }
            }
        }

        /// <summary>
        /// Gets or sets the size of the page.
        /// </summary>
        /// <value>The size of the page.</value>
        public int PageSize
        {
            get
            {
                return _pageSize;

            }
            set
            {
                _pageSize = value;

                // If the value differs from the current selection, the combo box's change handler
                // runs, which resets to page 1 and raises NavigateChanged.
                this.PageSizeComboBox.SelectedItem = _pageSize;
            }
        }

        /// <summary>
        /// Gets or sets the current page.
        /// </summary>
        /// <value>The current page.</value>
        public int CurrentPage
        {
            get
            {
                return _currentPage;

            }
            set
            {
                _currentPage = value;

                // For example, page 3 with 25 per page gives position 51.
                _currentPosition = ((_currentPage - 1) * _pageSize) + 1;

                // NumericUpDown throws if the value is outside Minimum..Maximum, so set TotalCount
                // (which sets Maximum) before moving to a later page.
                this.CurrentPageNumericUpDown.Value = _currentPage;
                this.RefreshAmountRecordsLabel();
                UpdateNavigatorEnabledStates();
            }
        }

        /// <summary>
        /// Gets or sets the current position.
        /// </summary>
        /// <value>The current position.</value>
        public int CurrentPosition
        {
            get { return _currentPosition; }
            set
            {
                _currentPosition = value;
                _currentPage = ((value - 1) / ((_pageSize > 0) ? _pageSize : 1)) + 1;

                CurrentPageNumericUpDown.Value = _currentPage;
            }
        }

        /// <summary>
        /// Gets or sets the total pages.
        /// </summary>
        /// <value>The total pages.</value>
        public int TotalPages
        {
            get
            {
                return _totalPages;

            }
            set
            {
                this._totalPages = value;

                this.TotalPagesLabel.Text = string.Format("из {0}", this._totalPages);
                this.RefreshAmountRecordsLabel();
                UpdateNavigatorEnabledStates();
            }
        }

        /// <summary>
        /// Gets or sets the total count.
        /// </summary>
        /// <value>The total count.</value>
        public int TotalCount
        {
            get
            {
                return _totalCount;
            }
            set
            {
                _totalCount = value;

                // Convert.ToInt32 of a null combo selection yields 0, so a zero page size is
                // treated as 1 to keep the division defined.
                int pageSize = (PageSize > 0) ? PageSize : 1;
                // For example, 101 records at 25 per page give 5 pages. Zero records give 0, which
                // is raised to 1 below.
                int calculatedTotalPages = Convert.ToInt32(Math.Ceiling((double)TotalCount / pageSize));
                TotalPages = (calculatedTotalPages > 0) ? calculatedTotalPages : 1;

                CurrentPageNumericUpDown.Minimum = 1;
                // Keeps typed page numbers within the page count.
                CurrentPageNumericUpDown.Maximum = TotalPages;
            }
        }

        /// <summary>
        /// Загружает данные с помощью делегата dataLoadAction и в случае, если
        /// результат пустой и текущая страница не равна первой, загружает данные с первой страницы и использует их.
        /// </summary>
        /// <typeparam name="T">тип возвращаемых данных</typeparam>
        /// <param name="dataLoadAction">делегат для загрузки данных функции dataLoadAction</param>
        /// <returns>результат выполнения делегата dataLoadAction</returns>
        public T[] LoadData<T>(Func<T[]> dataLoadAction)
        {
            // The retry differs from the first call only if dataLoadAction reads the pager's page
            // or position. Those are reset through CurrentPage, which updates the number box and
            // labels, and NavigateChanged is not raised.
            T[] data = dataLoadAction();
            if (data.Length == 0 && this.CurrentPosition > 1)
            {
                // Так как загружена пустая страница и она не первая, то загружаем данные на первой странице и выводим их
                this.CurrentPage = 1;
                data = dataLoadAction();
            }
            return data;
        }

        /// <summary>
        /// Updates the navigator enabled states.
        /// </summary>
        private void UpdateNavigatorEnabledStates()
        {
            // Everything is enabled first and then disabled by rule. The last check wins, so a
            // single page disables all four buttons.
            FirstButton.Enabled = true;
            PrevButton.Enabled = true;
            NextButton.Enabled = true;
            LastButton.Enabled = true;

            if (_currentPage == 1)
            {
                FirstButton.Enabled = false;
                PrevButton.Enabled = false;
            }

            if (_currentPage == TotalPages)
            {
                NextButton.Enabled = false;
                LastButton.Enabled = false;
            }

            if (_totalPages <= 1)
            {
                FirstButton.Enabled = false;
                PrevButton.Enabled = false;
                NextButton.Enabled = false;
                LastButton.Enabled = false;
            }
        }

        /// <summary>
        /// Handles the KeyDown event of the CurrentPageNumericUpDown control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.KeyEventArgs"/> instance containing the event data.</param>
        private void CurrentPageNumericUpDown_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Enter commits a typed page number. Editing the box alone does not navigate.
            if (e.KeyCode == Keys.Return)
            {
                CurrentPage = Convert.ToInt32(CurrentPageNumericUpDown.Value);
                RefreshAmountRecordsLabel();

                OnNavigateChanged();
            }
        }

        private void PageSizeComboBox_SelectedValueChanged(object sender, EventArgs e)
        {
            ComboBox cbx = sender as ComboBox;

            // Writes the field rather than PageSize, so the combo box is not written back from
            // inside its own change handler.
            _pageSize = Convert.ToInt32(cbx.SelectedItem);
            // The self-assignment recomputes TotalPages and the box Maximum for the new size. It
            // must come before CurrentPage = 1. For example, 150 records at 50 per page give 3
            // pages.
            TotalCount = TotalCount;
            CurrentPage = 1;
            RefreshAmountRecordsLabel();
            OnNavigateChanged();
        }

        private void FirstButton_Click(object sender, EventArgs e)
        {
            CurrentPage = 1;
            RefreshAmountRecordsLabel();
            OnNavigateChanged();
        }

        private void PrevButton_Click(object sender, EventArgs e)
        {
            // Guards keep the page within 1..TotalPages even if the button is clicked while
            // enabled states are stale.
            if (_currentPage > 1)
            {
                CurrentPage--;
                RefreshAmountRecordsLabel();
                OnNavigateChanged();
            }
        }

        private void NextButton_Click(object sender, EventArgs e)
        {
            if (_currentPage < TotalPages)
            {
                CurrentPage++;
                RefreshAmountRecordsLabel();
                OnNavigateChanged();
            }
        }

        private void LastButton_Click(object sender, EventArgs e)
        {
            CurrentPage = TotalPages;
            RefreshAmountRecordsLabel();
            OnNavigateChanged();
        }

        /// <summary>
        /// Called when [navigate changed].
        /// </summary>
        private void OnNavigateChanged()
        {
            if (NavigateChanged != null)
                NavigateChanged(this,
                    _currentPage,
                    _pageSize);
        }

        /// <summary>
        /// Refreshes the amount records label.
        /// Label example (1 - 25 из 150)
        /// </summary>
        private void RefreshAmountRecordsLabel()
        {
            // Both ends are clamped to the total. Zero records show "0 - 0"; on the last page,
            // position 126 with size 25 and 140 records shows "126 - 140".
            int startCount = _currentPosition;
            if (startCount > _totalCount)
                startCount = _totalCount;

            int endCount = _currentPosition + _pageSize - 1;
            if (endCount > _totalCount)
                endCount = _totalCount;

            AmountLabel.Text = string.Format("{0} - {1}  из {2}", startCount, endCount, _totalCount);
        }

        public delegate void OnNavigateChangedDelegate(DataPager sender, int currentPage, int pageSize);
    }

    /// <summary>
    /// Number box for the page: the spin buttons are hidden, so the value changes only by keyboard.
    /// </summary>
    public class NumericUpDownWithoutButtons : NumericUpDown
    {
        private System.ComponentModel.IContainer components;

        public NumericUpDownWithoutButtons()
        {
            //UpDownButtons() is wired to mouse actions and i dont want them, 
            //so destroy them with extreme prejudice
            this.Controls[0].Visible = false;
        }

        protected override void OnPaint(PaintEventArgs e)
        {

            //destroy with extreme predjudice again
            e.Graphics.Clear(SystemColors.Window);
            //redraw it myself without focus rectangle
            base.OnPaint(e);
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
            components = new System.ComponentModel.Container();
        }
    }
}
