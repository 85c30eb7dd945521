/*
 * Keeps paging state in step between a DataPager control and a caller's query. DoRequest runs the
 * query, going back to page 1 when the search parameter changes or when a later position returns
 * no rows. UpdateDataPager then copies TotalCount and the page to the control and tells the user
 * about any redirect. TotalCount is a public field that this class reads but never writes.
 */
using System;
using System.Windows.Forms;
using MelmeLin.Common.UI.Controls;
using MelmeLin.Common.UI.Localization;

namespace MelmeLin.Common.UI.Wizards
{
    public class DataPagerHelper<T>
    {
        private DataPager _dataPager;
        private string _messageBoxTitle;
        /// <summary>
        /// Set by DoRequest and cleared only by Initialize, so each UpdateDataPager call keeps
        /// showing the redirect message until Initialize runs again.
        /// </summary>
        private bool _wasOutOfRange;
        public int TotalCount;
        private int _currentPage;

        public int CurrentPosition { get; private set; }

        public int PageSize
        {
            get { return _dataPager.PageSize; }
        }

        public DataPagerHelper()
        {
        }

        public DataPagerHelper(DataPager dataPager, string messageBoxTitle)
        {
            _dataPager = dataPager;
            _currentPage = dataPager.CurrentPage;
            CurrentPosition = dataPager.CurrentPosition;
            _messageBoxTitle = messageBoxTitle;
        }

        public void Initialize(DataPager dataPager, string messageBoxTitle)
        {
            _dataPager = dataPager;
            _currentPage = dataPager.CurrentPage;
            CurrentPosition = dataPager.CurrentPosition;
            _messageBoxTitle = messageBoxTitle;
            _wasOutOfRange = false;
        }

        /// <summary>
        /// prevSearchParam is passed by ref so the caller's stored parameter is updated when a new
        /// search starts.
        /// </summary>
        public void DoRequest(Func<int> func, ref T prevSearchParam, T currentSearchParam)
        {
            if (!currentSearchParam.Equals(prevSearchParam))
            {
                CurrentPosition = 1;
                _currentPage = 1;
                prevSearchParam = currentSearchParam;
            }

            // A zero result while CurrentPosition isn't 1 means the requested page is past the
            // data; the query then runs again from page 1.
            if (func() == 0 && CurrentPosition != 1)
            {
                _wasOutOfRange = true;
                CurrentPosition = 1;
                _currentPage = 1;

                // The re-query runs only when TotalCount shows that rows exist.
                if (TotalCount > 0)
                    func();
            }
        }

        public void UpdateDataPager()
        {
            // With the parameterless constructor the pager stays null until Initialize, and this
            // call does nothing.
            if (_dataPager == null)
                return;

            // Pager properties are assigned only when their values differ.
            if (_dataPager.TotalCount != TotalCount)
                _dataPager.TotalCount = TotalCount;

            if (_dataPager.CurrentPage != _currentPage)
                _dataPager.CurrentPage = _currentPage;

            if (_wasOutOfRange)
            {
                MessageBox.Show(Messages.I_REDIRECT_TO_FIRST_PAGE, _messageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }
    }
}
