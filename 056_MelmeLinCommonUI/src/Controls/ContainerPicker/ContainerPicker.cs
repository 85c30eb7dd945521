/*
 * Shows a tree of containers that is filled on demand through the GetContainers delegate. On Load
 * the roots are fetched with an empty id, and each root gets a placeholder child so the tree draws
 * an expand sign. Expanding a node fetches its children by the node's ExternalId and removes the
 * placeholder. In both cases the fetch runs in the first callback given to
 * HeavyTaskExecutor.RunSync, and only the second callback touches the tree. Each selection change
 * raises PathSelected with SelectedPath.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using MelmeLin.Common.AccountSystem;
using MelmeLin.Common.UI.HeavyTaskExecutors;
using MelmeLin.Common.UI.Localization;
using log4net;
using Container = MelmeLin.Common.AccountSystem.Container;

namespace MelmeLin.Common.UI.Controls.ContainerPicker
{
	public class ContainerPicker : UserControl, IContainerPicker
	{
        private Container[] _roots;
        private Dictionary<string, List<Container>> _tree;
        private System.ComponentModel.IContainer components;
        private TreeView treeView1;
        private ImageList imageList1;
        /// <summary>
        /// Called with an empty string for the roots and with a node's ExternalId for its children;
        /// when it is null, Load shows only an error node.
        /// </summary>
        public GetContainersDelegate GetContainers { get; set; }

        public ContainerPicker()
        {
            InitializeComponent();
            treeView1.BeforeExpand += treeView1_BeforeExpand;
        }

        public void SetContainers(Container[] roots, Dictionary<string, List<Container>> tree)
        {
            _roots = roots;
            _tree = tree;
        }

		private void treeView1_BeforeExpand(object sender, TreeViewCancelEventArgs e)
		{
			var parentNode = e.Node as ContainerNode;
			if (parentNode != null)
			{
				Exception exception = null;
				// Pairs of (parent, new child) gathered by the worker callback, so that adding
				// them to the tree is left to the second callback, which the code marks as needing
				// the GUI thread.
				var loadedNodes = new List<KeyValuePair<ContainerNode, ContainerNode>>();
				new HeavyTaskExecutor(100, 60000, "Чтение данных из контейнера", null, false)
					.RunSync(treeView1,
						     () =>
						     {
						     	try
						     	{
						     		EnumerateChildNodes(loadedNodes, parentNode);
						     	}
						     	catch (Exception de)
						     	{
						     		// Kept rather than rethrown, so the second callback can choose
						     		// between attaching the nodes and showing the error state.
						     		exception = de;
						     	}
						     },
						     () =>
						     {
						     	if (exception == null)
						     	{
						     		// Треббует вызова в GUI-потоке
						     		try
						     		{
						     			treeView1.BeginUpdate();
						     			foreach (var item in loadedNodes)
						     			{
						     				item.Key.Nodes.Add(item.Value);
						     			}
						     			parentNode.HasError = false;
						     			// Children were appended after the placeholder, which
						     			// InsertEmptyNode puts at index 0, so removing index 0
						     			// drops only the placeholder.
						     			if (parentNode.Nodes.Count > 0 && parentNode.Nodes[0] is EmptyNode)
						     			{
						     				parentNode.Nodes.RemoveAt(0);
						     			}
						     		}
						     		finally
						     		{
						     			treeView1.EndUpdate();
						     		}
						     	}
						     	else
						     	{
						     		log.Error("Error at treeView1_DoubleClick", exception);
						     		parentNode.HasError = true;
						     		// IsChildrenLoaded is still false after a failed fetch, so the
						     		// placeholder stays and the next expand tries again; HasError
						     		// makes SelectedPath return null for this node.
						     		InsertEmptyNode(parentNode);
						     		e.Cancel = true;
						     	}
						     });
			}
		}

		private void ActiveDirectoryPicker_Load(object sender, EventArgs e)
		{
			log.Debug("ActiveDirectoryPicker_Load begin");
			Exception exception = null;
			treeView1.Visible = false;
			// Starts empty, so a null GetContainers or a null result falls into the error-node
			// branch instead of adding nothing.
			Container[] roots = new Container[0];
			new HeavyTaskExecutor(100, 60000, "Чтение данных...", null, false)
				.RunSync(treeView1,
						 () =>
						 {
							 try
							 {
                                 if (GetContainers != null)                          
								    roots = GetContainers(string.Empty);
							 }
							 catch (Exception de)
							 {
								 exception = de;
							 }
						 },
						 () =>
						 {
							 if (exception == null)
							 {
								 try
								 {
									 treeView1.BeginUpdate();
									 if (roots != null && roots.Any())
									 {
										 foreach (var query in roots)
										 {
											 var item = new ContainerNode(query);
											 treeView1.Nodes.Add(item);
											 InsertEmptyNode(item);
										 }
									 }
									 else
									 {
										 treeView1.Nodes.Add(new TreeNode("Ошибка загрузки") { ImageIndex = 1, SelectedImageIndex = 1 });
									 }
								 }
								 finally
								 {
									 treeView1.EndUpdate();
								 }
							 }
							 else
							 {
								 log.Error("Error at ActiveDirectoryPicker_Load", exception);
								 treeView1.Nodes.Add(new TreeNode("Ошибка загрузки контейнеров") { ImageIndex = 1, SelectedImageIndex = 1 });
							 }
							 treeView1.Visible = true;
						 });
			// Reports the selection as it stands before SelectFirstContainer runs; setting
			// SelectedNode there raises AfterSelect, which reports again.
			OnPathSelected();
			SelectFirstContainer();
		}
		
		/// <summary>
		/// Selects the first root not marked HasError, so the next PathSelected carries a usable
		/// path when one exists; any failure here is only logged.
		/// </summary>
		private void SelectFirstContainer()
		{
			try
			{
				for (int i = 0; i < treeView1.Nodes.Count; i++)
				{
					var node = (ContainerNode)treeView1.Nodes[i];
					if (node != null && !node.HasError)
					{
						treeView1.SelectedNode = node;
						break;
					}
				}
			}
			catch (Exception e)
			{
				log.Error("Error at SelectCurrentDomain", e);
			}
			finally
			{
				log.Debug("SelectCurrentDomain end");
			}
		}

		/// <summary>
		/// IsChildrenLoaded is set only after the enumeration finishes, so an exception from
		/// GetContainers leaves the node to be retried, and a node already loaded makes no new
		/// call. Each child gets its own placeholder.
		/// </summary>
		private void EnumerateChildNodes(List<KeyValuePair<ContainerNode, ContainerNode>> loadedNodes, ContainerNode parentNode)
		{
			if (!parentNode.IsChildrenLoaded && GetContainers != null)
			{
				foreach (var container in GetContainers(parentNode.Entry.ExternalId))
				{
					var childNode = new ContainerNode(container);
					InsertEmptyNode(childNode);
					loadedNodes.Add(new KeyValuePair<ContainerNode, ContainerNode>(parentNode, childNode));
				}
				parentNode.IsChildrenLoaded = true;
			}
		}

		public event PathSelectedDelegate PathSelected;

		private static readonly ILog log = LogManager.GetLogger(typeof (ContainerPicker).Name);

		/// <summary>
		/// Null when nothing is selected, when the node is not a ContainerNode, and when the node's
		/// last expand failed.
		/// </summary>
		public string SelectedPath
		{
			get
			{
				var sel = treeView1.SelectedNode as ContainerNode;
				if (sel == null)
					return null;
				if (sel.HasError)
					return null;
				return sel.Entry.ExternalId;
			}
		}

		protected void OnPathSelected()
		{
			if (PathSelected != null)
				PathSelected(SelectedPath);
		}

		private void treeView1_AfterSelect(object sender, TreeViewEventArgs e)
		{
			OnPathSelected();
		}

		/// <summary>
		/// Adds the placeholder only to unloaded nodes and only when index 0 is not one already, so
		/// repeated failed expands do not stack placeholders.
		/// </summary>
		private static void InsertEmptyNode(ContainerNode node)
		{
			if (!node.IsChildrenLoaded)
				if (node.Nodes.Count == 0 || !(node.Nodes[0] is EmptyNode))
					node.Nodes.Insert(0, new EmptyNode());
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
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ContainerPicker));
			this.treeView1 = new System.Windows.Forms.TreeView();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.SuspendLayout();
			// 
			// treeView1
			// 
			resources.ApplyResources(this.treeView1, "treeView1");
			this.treeView1.ImageList = this.imageList1;
			this.treeView1.Name = "treeView1";
			this.treeView1.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView1_AfterSelect);
			// 
			// imageList1
			// 
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList1.Images.SetKeyName(0, "0.adroot.bmp");
			this.imageList1.Images.SetKeyName(1, "1.aderror.bmp");
			this.imageList1.Images.SetKeyName(2, "2.computer.ico");
			this.imageList1.Images.SetKeyName(3, "3.container.ico");
			this.imageList1.Images.SetKeyName(4, "4.group.ico");
			this.imageList1.Images.SetKeyName(5, "5.ou.ico");
			this.imageList1.Images.SetKeyName(6, "6.user.ico");
			this.imageList1.Images.SetKeyName(7, "7.etc.ico");
			// 
			// ContainerPicker
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.treeView1);
			this.Name = "ContainerPicker";
			this.Load += new System.EventHandler(this.ActiveDirectoryPicker_Load);
			this.ResumeLayout(false);
		}
	}
}
