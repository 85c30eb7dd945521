/*
 * Wraps a Container as a tree node labelled with its name and tracks whether its children are
 * loaded and whether loading failed. Setting HasError to true shows image 1 and clears the child
 * nodes. Clearing it restores the image the node had before.
 */
using MelmeLin.Common.AccountSystem;
using System.Windows.Forms;


namespace MelmeLin.Common.UI.Controls.ContainerPicker
{
    public class ContainerNode : TreeNode
    {
        private Container _entry;
        private bool _isChildrenLoaded;
        private bool _hasError;
        /// <summary>
        /// Image saved when an error is set. -1 means nothing was saved, so clearing an error that
        /// was never set leaves the image as it is.
        /// </summary>
        private int _lastImageIndex = -1;
        public ContainerNode(Container entry)
        {
            _entry = entry;
            Text = entry.Name;

            SelectedImageIndex = ImageIndex = GetImageIndex;
        }

        private int GetImageIndex
        {
            get
            {
                return 3;
            }
        }

        public Container Entry
        {
            get { return _entry; }
        }

        public bool IsChildrenLoaded
        {
            get { return _isChildrenLoaded; }
            set { _isChildrenLoaded = value; }
        }

        public bool HasError
        {
            get
            {
                return _hasError;
            }
            set
            {
                _hasError = value;
                if (_hasError)
                {
                    _lastImageIndex = ImageIndex;
                    SelectedImageIndex = ImageIndex = 1;
                    // A node in error keeps no children.
                    Nodes.Clear();
                }
                else
                {
                    // If the error was set twice in a row, the saved index is 1 itself, so the
                    // default image 3 is restored instead.
                    if (_lastImageIndex == 1)
                    {
                        SelectedImageIndex = ImageIndex = GetImageIndex;
                    }
                    else if (_lastImageIndex > -1)
                    {
                        SelectedImageIndex = ImageIndex = _lastImageIndex;
                    }
                }
            }
        }
    }
}
