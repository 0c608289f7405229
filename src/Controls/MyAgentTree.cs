/*
 * Shows a tree of support departments, their agents and the customers each agent is serving, and
 * gives a right-click menu for each kind of node. On load it builds the tree from the client's
 * last stored department XML and subscribes to the client's event stream. Each later department
 * XML rebuilds the tree, while user, status and customer events restyle or move individual nodes.
 * Department and agent nodes keep their XmlElement in Tag and customer nodes keep their
 * ChatCustomer. The menu handlers read the selected node and send the matching request through
 * MyApp.AppClient, so the tree changes only when the client raises the resulting events.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using LiveSupport.Forms;

namespace LiveSupport.Controls {
	public class MyAgentTree : UserControl {
		/// <summary>
		/// The only tree in the control; its node Tag holds an XmlElement for department and agent
		/// nodes or a ChatCustomer for customer nodes, and every handler below tells the kinds
		/// apart by that Tag.
		/// </summary>
		TreeView treeView1;
		ContextMenuStrip treeMenu;
		ContextMenuStrip departmentMenu;
		ContextMenuStrip agentMenu;
		ContextMenuStrip customerMenu;
		ToolStripMenuItem readyToolStripMenuItem;
		ToolStripMenuItem awayToolStripMenuItem;
		ToolStripMenuItem busyToolStripMenuItem;
		ToolStripMenuItem appearOfflineToolStripMenuItem;
		ToolStripMenuItem detailsToolStripMenuItem;
		ToolStripMenuItem newDepartmentToolStripMenuItem;
		ToolStripMenuItem renameToolStripMenuItem;
		ToolStripMenuItem addAgentToolStripMenuItem;
		ToolStripMenuItem removeAgentToolStripMenuItem;
		ToolStripMenuItem deleteDepartmentToolStripMenuItem;
		private System.ComponentModel.IContainer components;
		private ContextMenuStrip myinfoMenu;
		private ToolStripMenuItem inviteToolStripMenuItem;
		private ToolStripMenuItem transferToolStripMenuItem;
		private ToolStripMenuItem monitorToolStripMenuItem;
		private ToolStripMenuItem whisperToolStripMenuItem;
		private ToolStripMenuItem joinToolStripMenuItem;
		private ToolStripMenuItem removeMeToolStripMenuItem;
		private ToolStripMenuItem changeToOfflineToolStripMenuItem;
		private ToolStripMenuItem setCustomerLimitToolStripMenuItem;
		/// <summary>
		/// Public texts for prompts, confirmations and alerts; those with {0} are passed through
		/// String.Format with the department, agent or user display name.
		/// </summary>
		public string DepartmentNameMessage = "Please input the new department name";
		public string CreateDepartmentTitle = "Create a department";
		public string RenameDepartmentTitle = "Rename";
		public string DeleteDepartmentMessage = "Are you sure you want to delete this department: {0}?";
		public string DeleteDepartmentTitle = "Delete";
		public string AgentNameMessage = "Please input the agent name";
		public string CreateAgentTitle = "New Agent";
		public string DeleteAgentMessage = "Are you sure you want to remove this agent: {0}?";
		public string DeleteAgentTitle = "Delete";
		public string AgentNotReadyMessage = "Agent {0} is not ready, continue?";
		public string AgentNotReadyTitle = "Warning";
		public string AddAgentNotFoundMessage = "Unable to add user - user not found";
		#region Init & Dispose
		/// <summary>
		/// Clears the placeholder nodes created in InitializeComponent, so the tree stays empty
		/// until department XML arrives.
		/// </summary>
		public MyAgentTree() {
			InitializeComponent();
			Localizer.Instance.Register(this);
            treeView1.Nodes.Clear();
			// Selects whatever node is under the pointer on any button press, so a right click
			// selects that node before its menu opens, because the menu and click handlers all
			// read SelectedNode; a press on empty space makes it null, and those handlers then
			// return early.
			treeView1.MouseDown += (object tree, MouseEventArgs me) => {
				treeView1.SelectedNode = treeView1.GetNodeAt(me.X, me.Y);
			};
			// The keys added here must match the ImageKey strings given to the nodes built in
			// FillNodes and UpdateCustomerNode.
			ImageList imageList = new ImageList();
			imageList.Images.Add("department", LiveSupport.Properties.Resources.group);
			imageList.Images.Add("agent", LiveSupport.Properties.Resources.icon_operator);
			imageList.Images.Add("customer", LiveSupport.Properties.Resources.client);
			treeView1.ImageList = imageList;
		}
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		/// <summary>
		/// Uses the department XML already held by the client, so a control created after that
		/// message arrived still shows the tree.
		/// </summary>
		private void MyAgentTree_Load(object sender, EventArgs e) {
			if (!String.IsNullOrEmpty(MyApp.AppClient.LastDepartmentXml)) {
                LoadDepartments(MyApp.AppClient.LastDepartmentXml);
            }
			MyApp.AppClient.AllEvent += new ChatEventHandler(AppClient_AllEvent);
			// Removing a new delegate for the same instance method works because delegates compare
			// by target and method, so the client stops calling into this control once it is
			// disposed.
			this.Disposed += (object a, EventArgs b) => {
				MyApp.AppClient.AllEvent -= new ChatEventHandler(AppClient_AllEvent);
			};
			// Has no effect until MyInfo is set; the MYINFO event runs it again later.
			UpdateMenuItems();
		}
		/// <summary>
		/// Routes client events by name and type; several checks can apply to one event because
		/// these are separate ifs rather than an else chain.
		/// </summary>
		void AppClient_AllEvent(string name, string type, object info1, object info2, object info3) {
			if (name == "RAWSTCMSG" && type == "LSDEPARTMENTTREE") {
				string[] items = (string[])info1;
				string xml = items[0];
				LoadDepartments(xml);
			}
			if (name == "RAWSTCMSG" && type == "COMMAND_RETURN" && ((string[])info1)[0] == "MESSAGE_ADDAGENT_NOUSER") {
				MyApp.Alert(AddAgentNotFoundMessage, "Error");
			}
			if (name == "MYINFO") {
				UpdateAgentNodes();
				UpdateMenuItems();
			}
			if (name == "USER") {
				UpdateAgentNodes();
			}
			// A REMOVED type takes the customer off the tree; any other type adds, moves or
			// renames its node.
			if (name == "CUSTOMER") {
				ChatCustomer customer = info1 as ChatCustomer;
				if (customer != null) {
					UpdateCustomerNodes(customer, type == "REMOVED");
				}
			}
		}
		#endregion Init & Dispose
		#region Department Functions
		/// <summary>
		/// Rebuilds the whole tree from a department XML string; the old top-level nodes are
		/// gathered before Clear so FillNodes can still reach them and copy their expanded state.
		/// </summary>
		void LoadDepartments(string xml) {
			List<TreeNode> oldnodes = new List<TreeNode>();
			foreach (TreeNode node in treeView1.Nodes) {
				oldnodes.Add(node);
			}
			XmlDocument xdoc = new XmlDocument();
			// With no resolver set, LoadXml does not fetch external DTDs or entities named in the
			// document.
			xdoc.XmlResolver = null;
			xdoc.LoadXml(xml);
			// BeginUpdate and EndUpdate wrap the rebuild so the tree is not redrawn for every node
			// added.
			treeView1.BeginUpdate();
			treeView1.Nodes.Clear();
			FillNodes(xdoc.DocumentElement, treeView1.Nodes, oldnodes);
			// New agent nodes carry only XML text, so status text and colours and then the
			// customer children are applied after the structure is built.
			UpdateAgentNodes();
			foreach (var customer in MyApp.AppClient.Customers) {
				UpdateCustomerNodes(customer, false);
			}
			treeView1.EndUpdate();
		}
		/// <summary>
		/// Recursively adds one node per department child element, then its sub-departments, then
		/// its agents; oldnodes is the matching level of the previous tree, or null when the
		/// department had no earlier match.
		/// </summary>
		void FillNodes(XmlElement parent, TreeNodeCollection nodecoll, System.Collections.IList oldnodes) {
			foreach (XmlElement element in parent.SelectNodes("department")) {
				TreeNode node = new TreeNode();
				node.Tag = element;
				node.Text = element.GetAttribute("name");
				node.ImageKey = node.SelectedImageKey = "department";
				node.ContextMenuStrip = departmentMenu;
				nodecoll.Add(node);
				TreeNode oldnode = null;
				if (oldnodes != null) {
					// Picks the first old node whose name matches, or failing that whose
					// departmentid matches; for example, if "Sales" (id 3) was renamed "Support",
					// no old name matches but id 3 does, so its expanded state carries over.
					foreach (TreeNode oldnode2 in oldnodes) {
						var oldelement = oldnode2.Tag as XmlElement;
						if (oldelement != null) {
							if (element.GetAttribute("name") == oldelement.GetAttribute("name")) {
								oldnode = oldnode2;
								break;
							}
							else if (element.GetAttribute("departmentid") == oldelement.GetAttribute("departmentid")) {
								oldnode = oldnode2;
								break;
							}
						}
					}
				}
				// Sub-departments are added before agents, so within a department the nested
				// departments come first.
				FillNodes(element, node.Nodes, oldnode == null ? null : oldnode.Nodes);
				foreach (XmlElement a in element.SelectNodes("agent")) {
					TreeNode anode = new TreeNode();
					anode.Tag = a;
					anode.Text = a.GetAttribute("name");
					anode.ImageKey = anode.SelectedImageKey = "agent";
					anode.ContextMenuStrip = agentMenu;
					node.Nodes.Add(anode);
				}
				// A department with no earlier match starts expanded; one that matched keeps the
				// expanded or collapsed state it had.
				if (oldnode == null || oldnode.IsExpanded) {
					node.Expand();
				}
			}
		}
		#endregion Department Functions
		#region Update Agent/Customer
		/// <summary>
		/// Walks every node from each root, setting text and colour on agent nodes according to the
		/// client's current user list.
		/// </summary>
		void UpdateAgentNodes() {
			foreach (TreeNode node in treeView1.Nodes) {
				UpdateAgentNode(node);
			}
		}
		/// <summary>
		/// An agent with no match from FindUser is grey with "(offline)"; the current user is red
		/// and bold and gets myinfoMenu; other online agents are blue when ONLINE and black
		/// otherwise.
		/// </summary>
		void UpdateAgentNode(TreeNode node) {
			XmlElement element = node.Tag as XmlElement;
			if ((element != null) && (element.LocalName == "agent")) {
				string userid = element.GetAttribute("userid");
				ChatUser user = MyApp.AppClient.FindUser(userid);
				if (user == null) {
					node.ForeColor = Color.Gray;
					node.Text = element.GetAttribute("name") + " (offline)";
				}
				else {
					if (MyApp.AppClient.IsMyInfo(user)) {
						node.ContextMenuStrip = myinfoMenu;
						node.ForeColor = Color.Red;
						// The bold font is only created once, so repeated updates reuse the same
						// Font object on that node.
						if (node.NodeFont == null)
							node.NodeFont = new Font(treeView1.Font, FontStyle.Bold);
						// The current user's text comes from MyInfo rather than the found
						// ChatUser; appear offline is tested before the online status, so it wins
						// over any status value.
						if (MyApp.AppClient.MyInfo.AppearOffline) {
							node.Text = MyApp.AppClient.MyInfo.DisplayName + " (appear offline)";
						}
						else if (MyApp.AppClient.MyInfo.OnlineStatus == "ONLINE") {
							node.Text = MyApp.AppClient.MyInfo.DisplayName;
						}
						else if (MyApp.AppClient.MyInfo.OnlineStatus == "AWAY") {
							node.Text = MyApp.AppClient.MyInfo.DisplayName + " (away)";
						}
						else if (MyApp.AppClient.MyInfo.OnlineStatus == "BUSY") {
							node.Text = MyApp.AppClient.MyInfo.DisplayName + " (busy)";
						}
						else {
							node.Text = MyApp.AppClient.MyInfo.DisplayName + " (" + MyApp.AppClient.MyInfo.OnlineStatus + ")";
						}
					}
					else {
						if (user.AppearOffline) {
							node.ForeColor = Color.Black;
							node.Text = user.DisplayName + " (Appear Offline)";
						}
						else if (user.OnlineStatus == "ONLINE") {
							node.ForeColor = Color.Blue;
							node.Text = user.DisplayName;
						}
						else if (user.OnlineStatus == "AWAY") {
							node.ForeColor = Color.Black;
							node.Text = user.DisplayName + " (Away)";
						}
						else if (user.OnlineStatus == "BUSY") {
							node.ForeColor = Color.Black;
							node.Text = user.DisplayName + " (Busy)";
						}
						else {
							node.ForeColor = Color.Black;
							node.Text = user.DisplayName + " (" + user.OnlineStatus + ")";
						}
					}
				}
			}
			// Recurses into every child, so agents under nested departments are reached; customer
			// nodes are skipped by the agent check because their Tag is a ChatCustomer.
			foreach (TreeNode sub in node.Nodes) {
				UpdateAgentNode(sub);
			}
		}
		/// <summary>
		/// A customer whose status is anything but SERVICE is treated as removed, so only customers
		/// being served are shown.
		/// </summary>
		void UpdateCustomerNodes(ChatCustomer customer, bool remove) {
			if (customer.Status != "SERVICE") remove = true;
			foreach (TreeNode node in treeView1.Nodes) {
				UpdateCustomerNode(customer, remove, node);
			}
		}
		/// <summary>
		/// At an agent node, keeps, moves or removes the customer's child node; other nodes only
		/// pass the call down, so customer nodes are never searched below an agent.
		/// </summary>
		void UpdateCustomerNode(ChatCustomer customer, bool remove, TreeNode node) {
			XmlElement element = node.Tag as XmlElement;
			if ((element != null) && (element.LocalName == "agent")) {
				string userid = element.GetAttribute("userid");
				// User ids compare ignoring case, both here and when matching existing customer
				// nodes.
				bool agent_matched = string.Equals(customer.AgentUserId, userid, StringComparison.InvariantCultureIgnoreCase);
				TreeNode customer_node = null;
				// Iterates over a copy because Remove inside the loop would change the live Nodes
				// collection being enumerated.
				foreach (TreeNode node2 in new System.Collections.ArrayList(node.Nodes)) {
					ChatCustomer cus = node2.Tag as ChatCustomer;
					if (cus != null && string.Equals(cus.UserId, customer.UserId, StringComparison.InvariantCultureIgnoreCase)) {
						// Removes the customer from every agent it no longer belongs to; for
						// example, after a transfer from agent A to agent B, the node under A goes
						// and a new one is added under B.
						if (remove || (!agent_matched)) {
							node2.Remove();
						}
						else {
							customer_node = node2;
						}
					}
				}
				if (!remove) {
					if (agent_matched) {
						if (customer_node == null) {
							customer_node = new TreeNode();
							customer_node.SelectedImageKey = customer_node.ImageKey = "customer";
							customer_node.ContextMenuStrip = customerMenu;
							node.Nodes.Add(customer_node);
							// Expands an agent only when this customer is its first child, so a
							// node the user collapsed is not reopened when later customers arrive.
							if (node.Nodes.Count == 1) {
								node.Expand();
							}
						}
					}
					// Tag and text are refreshed on both new and existing nodes, so a changed
					// display name shows on the next event.
					if (customer_node != null) {
						customer_node.Tag = customer;
						customer_node.Text = customer.DisplayName;
					}
				}
			}
			else {
				foreach (TreeNode sub in node.Nodes) {
					UpdateCustomerNode(customer, remove, sub);
				}
			}
		}
		#endregion Update Agent/Customer
		#region Menu Functions
		/// <summary>
		/// Double-clicking a customer opens its details; double-clicking another agent opens a
		/// whisper window; double-clicking your own node or a department does nothing.
		/// </summary>
		private void treeView1_DoubleClick(object sender, EventArgs e) {
			TreeNode node = treeView1.SelectedNode;
			if (node == null) return;
			ChatCustomer customer = node.Tag as ChatCustomer;
			if (customer != null) {
				detailsToolStripMenuItem_Click(sender, e);
				return;
			}
			XmlElement element = node.Tag as XmlElement;
			if ((element != null) && (element.LocalName == "agent")) {
				if (!String.Equals(MyApp.AppClient.MyInfo.UserId, element.GetAttribute("userid"), StringComparison.InvariantCultureIgnoreCase)) {
					whisperToolStripMenuItem_Click(sender, e);
				}
				return;
			}
		}
		/// <summary>
		/// Hides the admin-only commands for non-admins; items not listed here stay visible to
		/// everyone.
		/// </summary>
		void UpdateMenuItems() {
			if (MyApp.AppClient.MyInfo == null) return;
			bool is_admin = MyApp.AppClient.MyInfo.IsAdmin;
			newDepartmentToolStripMenuItem.Visible = is_admin;
			renameToolStripMenuItem.Visible = is_admin;
			addAgentToolStripMenuItem.Visible = is_admin;
			removeAgentToolStripMenuItem.Visible = is_admin;
			setCustomerLimitToolStripMenuItem.Visible = is_admin;
			changeToOfflineToolStripMenuItem.Visible = is_admin;
			monitorToolStripMenuItem.Visible = is_admin;
			deleteDepartmentToolStripMenuItem.Visible = is_admin;
		}
		/// <summary>
		/// Disables Whisper and Change To Offline when the agent is not found among the client's
		/// users, which is also when UpdateAgentNode shows it as offline.
		/// </summary>
		private void agentMenu_Opening(object sender, CancelEventArgs e) {
			TreeNode node = treeView1.SelectedNode;
			if (node == null) return;
			XmlElement element = node.Tag as XmlElement;
			if ((element == null) || (element.LocalName != "agent")) return;
			string userid = element.GetAttribute("userid");
			ChatUser user = MyApp.AppClient.FindUser(userid);
			if (user == null) {
				whisperToolStripMenuItem.Enabled = false;
				changeToOfflineToolStripMenuItem.Enabled = false;
			}
			else {
				whisperToolStripMenuItem.Enabled = true;
				changeToOfflineToolStripMenuItem.Enabled = true;
			}
		}
		/// <summary>
		/// Rebuilds the Invite and Transfer submenus each time the menu opens, listing every user
		/// except the agent now serving the customer.
		/// </summary>
		private void customerMenu_Opening(object sender, CancelEventArgs e) {
			TreeNode node = treeView1.SelectedNode;
			if (node == null) return;
			ChatCustomer customer = node.Tag as ChatCustomer;
			if (customer == null) return;
			bool is_owner = String.Equals(customer.AgentUserId, MyApp.AppClient.MyInfo.UserId, StringComparison.InvariantCultureIgnoreCase);
			List<ChatUser> users = new List<ChatUser>();
			foreach (var item in MyApp.AppClient.Users) {
				if (!String.Equals(customer.AgentUserId, item.UserId, StringComparison.InvariantCultureIgnoreCase)) {
					users.Add(item);
				}
			}
			inviteToolStripMenuItem.DropDownItems.Clear();
			transferToolStripMenuItem.DropDownItems.Clear();
			// Only the serving agent or an admin may invite or transfer; otherwise both items are
			// disabled with empty submenus.
			if (!is_owner && !MyApp.AppClient.MyInfo.IsAdmin) {
				inviteToolStripMenuItem.Enabled = false;
				transferToolStripMenuItem.Enabled = false;
				return;
			}
			if (users.Count == 0) {
				inviteToolStripMenuItem.Enabled = false;
				transferToolStripMenuItem.Enabled = false;
				return;
			}
			inviteToolStripMenuItem.Enabled = true;
			transferToolStripMenuItem.Enabled = true;
			// Sorts the current user first and everyone else by display name; for example, with
			// users Bob, you and Al, the order is you, Al, Bob.
			users.Sort((u1, u2) => { return u1.UserId == u2.UserId ? 0 : (u1.UserId == MyApp.AppClient.MyInfo.UserId ? -1 : (u2.UserId == MyApp.AppClient.MyInfo.UserId ? 1 : string.Compare(u1.DisplayName, u2.DisplayName))); });
			foreach (var user in users) {
				string text = user.DisplayName;
				if (user.OnlineStatus != "ONLINE") text = text + "(" + user.OnlineStatus + ")";
				// Each entry stores its ChatUser in Tag, and both submenus share one click handler
				// that tells them apart by OwnerItem.
				ToolStripMenuItem invite = new ToolStripMenuItem(text, LiveSupport.Properties.Resources.agent, InviteTransferAgent_Click);
				invite.Tag = user;
				inviteToolStripMenuItem.DropDownItems.Add(invite);
				ToolStripMenuItem transfer = new ToolStripMenuItem(text, invite.Image, InviteTransferAgent_Click);
				transfer.Tag = user;
				transferToolStripMenuItem.DropDownItems.Add(transfer);
			}
		}
		private void readyToolStripMenuItem_Click(object sender, EventArgs e) {
			MyApp.AppClient.SetOnlineStatus("ONLINE");
		}
		private void awayToolStripMenuItem_Click(object sender, EventArgs e) {
			MyApp.AppClient.SetOnlineStatus("AWAY");
		}
		private void busyToolStripMenuItem_Click(object sender, EventArgs e) {
			MyApp.AppClient.SetOnlineStatus("BUSY");
		}
		private void appearOfflineToolStripMenuItem_Click(object sender, EventArgs e) {
			MyApp.AppClient.SetOnlineStatus("APPEAROFFLINE");
		}
		private void removeMeToolStripMenuItem_Click(object sender, EventArgs e) {
			TreeNode node = treeView1.SelectedNode;
			if (node == null) return;
			XmlElement element = node.Tag as XmlElement;
			if ((element == null) || (element.LocalName != "agent")) return;
			if (!MyApp.Confirm(this, String.Format(DeleteAgentMessage, element.GetAttribute("name")), DeleteAgentTitle)) return;
			// The agent's parent element is its department, whose name identifies where to remove
			// the agent from.
			XmlElement parent = (XmlElement)element.ParentNode;
			MyApp.AppClient.RemoveAgent(parent.GetAttribute("name"), element.GetAttribute("userid"));
		}
		/// <summary>
		/// For an admin, counts how often their own user id appears among agents directly under
		/// top-level departments, and allows Remove Me only when that count is above one, such as
		/// when listed in two departments; for others it is always disabled.
		/// </summary>
		private void myinfoMenu_Opening(object sender, CancelEventArgs e) {
			bool admin = MyApp.AppClient.MyInfo.IsAdmin;
			if (admin) {
				int count = 0;
				foreach (TreeNode node in treeView1.Nodes) {
					foreach (TreeNode node2 in node.Nodes) {
						XmlElement elem = node2.Tag as XmlElement;
						if (elem == null || elem.LocalName != "agent") continue;
						if (String.Equals(elem.GetAttribute("userid"), MyApp.AppClient.MyInfo.UserId, StringComparison.OrdinalIgnoreCase)) {
							count++;
						}
					}
				}
				removeMeToolStripMenuItem.Enabled = (count > 1);
			}
			else {
				removeMeToolStripMenuItem.Enabled = false;
			}
		}
		/// <summary>
		/// Blank or whitespace-only names are dropped after trimming, so no request is sent for
		/// them.
		/// </summary>
		private void newDepartmentToolStripMenuItem_Click(object sender, EventArgs e) {
			string name = MyApp.Prompt(this, DepartmentNameMessage, CreateDepartmentTitle, null);
			if (String.IsNullOrEmpty(name)) return;
			name = name.Trim();
			if (name.Length == 0) return;
			MyApp.AppClient.NewDepartment(name);
		}
		/// <summary>
		/// The department is identified by its current name from the XML, and the prompt starts
		/// with that name filled in.
		/// </summary>
		private void renameToolStripMenuItem_Click(object sender, EventArgs e) {
			TreeNode node = treeView1.SelectedNode;
			if (node == null) return;
			XmlElement element = node.Tag as XmlElement;
			if ((element == null) || (element.LocalName != "department")) return;
			string newName = MyApp.Prompt(this, DepartmentNameMessage, RenameDepartmentTitle, element.GetAttribute("name"));
			if (String.IsNullOrEmpty(newName)) return;
			newName = newName.Trim();
			if (newName.Length == 0) return;
			MyApp.AppClient.RenameDepartment(element.GetAttribute("name"), newName);
		}
		private void deleteDepartmentToolStripMenuItem_Click(object sender, EventArgs e) {
			TreeNode node = treeView1.SelectedNode;
			if (node == null) return;
			XmlElement element = node.Tag as XmlElement;
			if ((element == null) || (element.LocalName != "department")) return;
			if (!MyApp.Confirm(this, String.Format(DeleteDepartmentMessage, element.GetAttribute("name")), DeleteDepartmentTitle)) return;
			MyApp.AppClient.DeleteDepartment(element.GetAttribute("name"));
		}
		private void setCustomerLimitToolStripMenuItem_Click(object sender, EventArgs e) {
			TreeNode node = treeView1.SelectedNode;
			if (node == null) return;
			XmlElement element = node.Tag as XmlElement;
			if ((element == null) || (element.LocalName != "agent")) return;
			// The using block disposes the form once the modal dialog closes.
			using (SetAgentForm frm = new SetAgentForm()) {
				frm.SetAgent(element.GetAttribute("userid"), element.GetAttribute("name"));
				frm.ShowDialog(this);
			}
		}
		/// <summary>
		/// Sends the trimmed name the user typed, with the department's name; an unknown user comes
		/// back as the COMMAND_RETURN alert handled in AppClient_AllEvent.
		/// </summary>
		private void addAgentToolStripMenuItem_Click(object sender, EventArgs e) {
			TreeNode node = treeView1.SelectedNode;
			if (node == null) return;
			XmlElement element = node.Tag as XmlElement;
			if ((element == null) || (element.LocalName != "department")) return;
			string agent = MyApp.Prompt(this, AgentNameMessage, CreateAgentTitle, null);
			if (String.IsNullOrEmpty(agent)) return;
			agent = agent.Trim();
			if (agent.Length == 0) return;
			MyApp.AppClient.AddAgent(element.GetAttribute("name"), agent);
		}
		private void removeAgentToolStripMenuItem_Click(object sender, EventArgs e) {
			TreeNode node = treeView1.SelectedNode;
			if (node == null) return;
			XmlElement element = node.Tag as XmlElement;
			if ((element == null) || (element.LocalName != "agent")) return;
			if (!MyApp.Confirm(this, String.Format(DeleteAgentMessage, element.GetAttribute("name")), DeleteAgentTitle)) return;
			XmlElement parent = (XmlElement)element.ParentNode;
			MyApp.AppClient.RemoveAgent(parent.GetAttribute("name"), element.GetAttribute("userid"));
		}
		private void changeToOfflineToolStripMenuItem_Click(object sender, EventArgs e) {
			TreeNode node = treeView1.SelectedNode;
			if (node == null) return;
			XmlElement element = node.Tag as XmlElement;
			if ((element == null) || (element.LocalName != "agent")) return;
			MyApp.AppClient.ChangeToOffline(element.GetAttribute("userid"));
		}
		/// <summary>
		/// Monitor and Join both open a chat tab for the customer and differ only in the flag
		/// passed to ChatWith; nothing happens when no tab group exists.
		/// </summary>
		private void monitorToolStripMenuItem_Click(object sender, EventArgs e) {
			TreeNode node = treeView1.SelectedNode;
			if (node == null) return;
			ChatCustomer customer = node.Tag as ChatCustomer;
			if (customer == null) return;
			if (MyApp.ChatTabGroup != null) {
				MyApp.ChatTabGroup.ChatWith(customer, true);
			}
		}
		private void detailsToolStripMenuItem_Click(object sender, EventArgs e) {
			TreeNode node = treeView1.SelectedNode;
			if (node == null) return;
			ChatCustomer customer = node.Tag as ChatCustomer;
			if (customer == null) return;
			using (CustomerDetailsForm frm = new CustomerDetailsForm(customer)) {
				frm.StartPosition = FormStartPosition.CenterScreen;
				frm.ShowDialog(this);
			}
		}
		private void joinToolStripMenuItem_Click(object sender, EventArgs e) {
			TreeNode node = treeView1.SelectedNode;
			if (node == null) return;
			ChatCustomer customer = node.Tag as ChatCustomer;
			if (customer == null) return;
			if (MyApp.ChatTabGroup != null) {
				MyApp.ChatTabGroup.ChatWith(customer, false);
			}
		}
		/// <summary>
		/// FindUser and IsMyInfo are checked again here because this runs from double-click as well
		/// as from the menu.
		/// </summary>
		private void whisperToolStripMenuItem_Click(object sender, EventArgs e) {
			TreeNode node = treeView1.SelectedNode;
			if (node == null) return;
			XmlElement element = node.Tag as XmlElement;
			if ((element == null) || (element.LocalName != "agent")) return;
			ChatUser user = MyApp.AppClient.FindUser(element.GetAttribute("userid"));
			if ((user != null) && (!MyApp.AppClient.IsMyInfo(user))) {
				AgentInstantForm.ActiveAgentInstantForm(user);
			}
		}
		private void inviteToolStripMenuItem_Click(object sender, EventArgs e) {
		}
		private void transferToolStripMenuItem_Click(object sender, EventArgs e) {
		}
		/// <summary>
		/// Asks for confirmation when the chosen user is not ONLINE, unless it is the current user,
		/// then sends an invite or transfer by the submenu the item belongs to.
		/// </summary>
		private void InviteTransferAgent_Click(object sender, EventArgs e) {
			TreeNode node = treeView1.SelectedNode;
			if (node == null) return;
			ChatCustomer customer = node.Tag as ChatCustomer;
			if (customer == null) return;
			ToolStripMenuItem item = (ToolStripMenuItem)sender;
			ChatUser user = (ChatUser)item.Tag;
			if (user.OnlineStatus != "ONLINE" && !MyApp.AppClient.IsMyInfo(user)) {
				if (!MyApp.Confirm(this, String.Format(AgentNotReadyMessage, user.DisplayName), AgentNotReadyTitle)) return;
			}
			if (item.OwnerItem == inviteToolStripMenuItem) {
				MyApp.AppClient.InviteToSession(customer.UserId, user.UserId);
			}
			if (item.OwnerItem == transferToolStripMenuItem) {
				MyApp.AppClient.TransferToSession(customer.UserId, user.UserId);
			}
		}
		#endregion
		#region Designer Code
		/// <summary>
		/// Builds the control's menus and wires their handlers; the sample nodes added here are
		/// cleared in the constructor, and treeMenu, the tree's own menu, only offers Create a
		/// department.
		/// </summary>
		void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.Windows.Forms.TreeNode treeNode1 = new System.Windows.Forms.TreeNode("Node3");
			System.Windows.Forms.TreeNode treeNode2 = new System.Windows.Forms.TreeNode("Node4");
			System.Windows.Forms.TreeNode treeNode3 = new System.Windows.Forms.TreeNode("Node0", new System.Windows.Forms.TreeNode[] {
            treeNode1,
            treeNode2});
			System.Windows.Forms.TreeNode treeNode4 = new System.Windows.Forms.TreeNode("Node5");
			System.Windows.Forms.TreeNode treeNode5 = new System.Windows.Forms.TreeNode("Node6");
			System.Windows.Forms.TreeNode treeNode6 = new System.Windows.Forms.TreeNode("Node1", new System.Windows.Forms.TreeNode[] {
            treeNode4,
            treeNode5});
			System.Windows.Forms.TreeNode treeNode7 = new System.Windows.Forms.TreeNode("Node2");
			this.treeView1 = new System.Windows.Forms.TreeView();
			this.treeMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.newDepartmentToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.departmentMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.addAgentToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.renameToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.deleteDepartmentToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.agentMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.whisperToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.removeAgentToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.changeToOfflineToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.customerMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.detailsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.joinToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.monitorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.inviteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.transferToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.myinfoMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.readyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.awayToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.busyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.appearOfflineToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.removeMeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.setCustomerLimitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.treeMenu.SuspendLayout();
			this.departmentMenu.SuspendLayout();
			this.agentMenu.SuspendLayout();
			this.customerMenu.SuspendLayout();
			this.myinfoMenu.SuspendLayout();
			this.SuspendLayout();
			// 
			// treeView1
			// 
			this.treeView1.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.treeView1.ContextMenuStrip = this.treeMenu;
			this.treeView1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.treeView1.Location = new System.Drawing.Point(0, 0);
			this.treeView1.Name = "treeView1";
			treeNode1.Name = "Node3";
			treeNode1.Text = "Node3";
			treeNode2.Name = "Node4";
			treeNode2.Text = "Node4";
			treeNode3.Name = "Node0";
			treeNode3.Text = "Node0";
			treeNode4.Name = "Node5";
			treeNode4.Text = "Node5";
			treeNode5.Name = "Node6";
			treeNode5.Text = "Node6";
			treeNode6.Name = "Node1";
			treeNode6.Text = "Node1";
			treeNode7.Name = "Node2";
			treeNode7.Text = "Node2";
			this.treeView1.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            treeNode3,
            treeNode6,
            treeNode7});
			this.treeView1.ShowNodeToolTips = true;
			this.treeView1.Size = new System.Drawing.Size(307, 335);
			this.treeView1.TabIndex = 0;
			this.treeView1.DoubleClick += new System.EventHandler(this.treeView1_DoubleClick);
			// 
			// treeMenu
			// 
			this.treeMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.newDepartmentToolStripMenuItem});
			this.treeMenu.Name = "treeMenu";
			this.treeMenu.Size = new System.Drawing.Size(176, 26);
			// 
			// newDepartmentToolStripMenuItem
			// 
			this.newDepartmentToolStripMenuItem.Image = global::LiveSupport.Properties.Resources.group;
			this.newDepartmentToolStripMenuItem.Name = "newDepartmentToolStripMenuItem";
			this.newDepartmentToolStripMenuItem.Size = new System.Drawing.Size(175, 22);
			this.newDepartmentToolStripMenuItem.Text = "Create a department";
			this.newDepartmentToolStripMenuItem.Click += new System.EventHandler(this.newDepartmentToolStripMenuItem_Click);
			// 
			// departmentMenu
			// 
			this.departmentMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addAgentToolStripMenuItem,
            this.renameToolStripMenuItem,
            this.deleteDepartmentToolStripMenuItem});
			this.departmentMenu.Name = "departmentMenu";
			this.departmentMenu.Size = new System.Drawing.Size(218, 70);
			// 
			// addAgentToolStripMenuItem
			// 
			this.addAgentToolStripMenuItem.Image = global::LiveSupport.Properties.Resources.group_add;
			this.addAgentToolStripMenuItem.Name = "addAgentToolStripMenuItem";
			this.addAgentToolStripMenuItem.Size = new System.Drawing.Size(217, 22);
			this.addAgentToolStripMenuItem.Text = "Add Agent to this department";
			this.addAgentToolStripMenuItem.Click += new System.EventHandler(this.addAgentToolStripMenuItem_Click);
			// 
			// renameToolStripMenuItem
			// 
			this.renameToolStripMenuItem.Image = global::LiveSupport.Properties.Resources.group_edit;
			this.renameToolStripMenuItem.Name = "renameToolStripMenuItem";
			this.renameToolStripMenuItem.Size = new System.Drawing.Size(217, 22);
			this.renameToolStripMenuItem.Text = "Rename this department";
			this.renameToolStripMenuItem.Click += new System.EventHandler(this.renameToolStripMenuItem_Click);
			// 
			// deleteDepartmentToolStripMenuItem
			// 
			this.deleteDepartmentToolStripMenuItem.Image = global::LiveSupport.Properties.Resources.group_delete;
			this.deleteDepartmentToolStripMenuItem.Name = "deleteDepartmentToolStripMenuItem";
			this.deleteDepartmentToolStripMenuItem.Size = new System.Drawing.Size(217, 22);
			this.deleteDepartmentToolStripMenuItem.Text = "Delete this department";
			this.deleteDepartmentToolStripMenuItem.Click += new System.EventHandler(this.deleteDepartmentToolStripMenuItem_Click);
			// 
			// agentMenu
			// 
			this.agentMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.whisperToolStripMenuItem,
            this.removeAgentToolStripMenuItem,
            this.changeToOfflineToolStripMenuItem,
            this.setCustomerLimitToolStripMenuItem});
			this.agentMenu.Name = "agentMenu";
			this.agentMenu.Size = new System.Drawing.Size(164, 114);
			this.agentMenu.Opening += new System.ComponentModel.CancelEventHandler(this.agentMenu_Opening);
			// 
			// whisperToolStripMenuItem
			// 
			this.whisperToolStripMenuItem.Image = global::LiveSupport.Properties.Resources.agent_chat;
			this.whisperToolStripMenuItem.Name = "whisperToolStripMenuItem";
			this.whisperToolStripMenuItem.Size = new System.Drawing.Size(163, 22);
			this.whisperToolStripMenuItem.Text = "Whisper";
			this.whisperToolStripMenuItem.Click += new System.EventHandler(this.whisperToolStripMenuItem_Click);
			// 
			// removeAgentToolStripMenuItem
			// 
			this.removeAgentToolStripMenuItem.Image = global::LiveSupport.Properties.Resources.agent_delete;
			this.removeAgentToolStripMenuItem.Name = "removeAgentToolStripMenuItem";
			this.removeAgentToolStripMenuItem.Size = new System.Drawing.Size(163, 22);
			this.removeAgentToolStripMenuItem.Text = "Remove Agent";
			this.removeAgentToolStripMenuItem.Click += new System.EventHandler(this.removeAgentToolStripMenuItem_Click);
			// 
			// changeToOfflineToolStripMenuItem
			// 
			this.changeToOfflineToolStripMenuItem.Image = global::LiveSupport.Properties.Resources.im_blocked_busy;
			this.changeToOfflineToolStripMenuItem.Name = "changeToOfflineToolStripMenuItem";
			this.changeToOfflineToolStripMenuItem.Size = new System.Drawing.Size(163, 22);
			this.changeToOfflineToolStripMenuItem.Text = "Change To Offline";
			this.changeToOfflineToolStripMenuItem.Click += new System.EventHandler(this.changeToOfflineToolStripMenuItem_Click);
			// 
			// customerMenu
			// 
			this.customerMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.detailsToolStripMenuItem,
            this.joinToolStripMenuItem,
            this.monitorToolStripMenuItem,
            this.inviteToolStripMenuItem,
            this.transferToolStripMenuItem});
			this.customerMenu.Name = "customerMenu";
			this.customerMenu.Size = new System.Drawing.Size(116, 114);
			this.customerMenu.Opening += new System.ComponentModel.CancelEventHandler(this.customerMenu_Opening);
			// 
			// detailsToolStripMenuItem
			// 
			this.detailsToolStripMenuItem.Image = global::LiveSupport.Properties.Resources.option;
			this.detailsToolStripMenuItem.Name = "detailsToolStripMenuItem";
			this.detailsToolStripMenuItem.Size = new System.Drawing.Size(115, 22);
			this.detailsToolStripMenuItem.Text = "Details";
			this.detailsToolStripMenuItem.Click += new System.EventHandler(this.detailsToolStripMenuItem_Click);
			// 
			// joinToolStripMenuItem
			// 
			this.joinToolStripMenuItem.Image = global::LiveSupport.Properties.Resources.icon_members;
			this.joinToolStripMenuItem.Name = "joinToolStripMenuItem";
			this.joinToolStripMenuItem.Size = new System.Drawing.Size(115, 22);
			this.joinToolStripMenuItem.Text = "Join";
			this.joinToolStripMenuItem.Click += new System.EventHandler(this.joinToolStripMenuItem_Click);
			// 
			// monitorToolStripMenuItem
			// 
			this.monitorToolStripMenuItem.Image = global::LiveSupport.Properties.Resources.search;
			this.monitorToolStripMenuItem.Name = "monitorToolStripMenuItem";
			this.monitorToolStripMenuItem.Size = new System.Drawing.Size(115, 22);
			this.monitorToolStripMenuItem.Text = "Monitor";
			this.monitorToolStripMenuItem.Click += new System.EventHandler(this.monitorToolStripMenuItem_Click);
			// 
			// inviteToolStripMenuItem
			// 
			this.inviteToolStripMenuItem.Image = global::LiveSupport.Properties.Resources.invite;
			this.inviteToolStripMenuItem.Name = "inviteToolStripMenuItem";
			this.inviteToolStripMenuItem.Size = new System.Drawing.Size(115, 22);
			this.inviteToolStripMenuItem.Text = "Invite";
			this.inviteToolStripMenuItem.Click += new System.EventHandler(this.inviteToolStripMenuItem_Click);
			// 
			// transferToolStripMenuItem
			// 
			this.transferToolStripMenuItem.Image = global::LiveSupport.Properties.Resources.transfer;
			this.transferToolStripMenuItem.Name = "transferToolStripMenuItem";
			this.transferToolStripMenuItem.Size = new System.Drawing.Size(115, 22);
			this.transferToolStripMenuItem.Text = "Transfer";
			this.transferToolStripMenuItem.Click += new System.EventHandler(this.transferToolStripMenuItem_Click);
			// 
			// myinfoMenu
			// 
			this.myinfoMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.readyToolStripMenuItem,
            this.awayToolStripMenuItem,
            this.busyToolStripMenuItem,
            this.appearOfflineToolStripMenuItem,
            this.removeMeToolStripMenuItem});
			this.myinfoMenu.Name = "myinfoMenu";
			this.myinfoMenu.Size = new System.Drawing.Size(145, 114);
			this.myinfoMenu.Opening += new System.ComponentModel.CancelEventHandler(this.myinfoMenu_Opening);
			// 
			// readyToolStripMenuItem
			// 
			this.readyToolStripMenuItem.Image = global::LiveSupport.Properties.Resources.im_online;
			this.readyToolStripMenuItem.Name = "readyToolStripMenuItem";
			this.readyToolStripMenuItem.Size = new System.Drawing.Size(144, 22);
			this.readyToolStripMenuItem.Text = "Ready";
			this.readyToolStripMenuItem.Click += new System.EventHandler(this.readyToolStripMenuItem_Click);
			// 
			// awayToolStripMenuItem
			// 
			this.awayToolStripMenuItem.Image = global::LiveSupport.Properties.Resources.im_away;
			this.awayToolStripMenuItem.Name = "awayToolStripMenuItem";
			this.awayToolStripMenuItem.Size = new System.Drawing.Size(144, 22);
			this.awayToolStripMenuItem.Text = "Away";
			this.awayToolStripMenuItem.Click += new System.EventHandler(this.awayToolStripMenuItem_Click);
			// 
			// busyToolStripMenuItem
			// 
			this.busyToolStripMenuItem.Image = global::LiveSupport.Properties.Resources.im_blocked;
			this.busyToolStripMenuItem.Name = "busyToolStripMenuItem";
			this.busyToolStripMenuItem.Size = new System.Drawing.Size(144, 22);
			this.busyToolStripMenuItem.Text = "Busy";
			this.busyToolStripMenuItem.Click += new System.EventHandler(this.busyToolStripMenuItem_Click);
			// 
			// appearOfflineToolStripMenuItem
			// 
			this.appearOfflineToolStripMenuItem.Image = global::LiveSupport.Properties.Resources.im_offline;
			this.appearOfflineToolStripMenuItem.Name = "appearOfflineToolStripMenuItem";
			this.appearOfflineToolStripMenuItem.Size = new System.Drawing.Size(144, 22);
			this.appearOfflineToolStripMenuItem.Text = "Appear Offline";
			this.appearOfflineToolStripMenuItem.Click += new System.EventHandler(this.appearOfflineToolStripMenuItem_Click);
			// 
			// removeMeToolStripMenuItem
			// 
			this.removeMeToolStripMenuItem.Image = global::LiveSupport.Properties.Resources.delete;
			this.removeMeToolStripMenuItem.Name = "removeMeToolStripMenuItem";
			this.removeMeToolStripMenuItem.Size = new System.Drawing.Size(144, 22);
			this.removeMeToolStripMenuItem.Text = "Remove Me";
			this.removeMeToolStripMenuItem.Click += new System.EventHandler(this.removeMeToolStripMenuItem_Click);
			// 
			// setCustomerLimitToolStripMenuItem
			// 
			this.setCustomerLimitToolStripMenuItem.Name = "setCustomerLimitToolStripMenuItem";
			this.setCustomerLimitToolStripMenuItem.Size = new System.Drawing.Size(163, 22);
			this.setCustomerLimitToolStripMenuItem.Text = "Set Maximum Chat Limit";
			this.setCustomerLimitToolStripMenuItem.Click += new System.EventHandler(this.setCustomerLimitToolStripMenuItem_Click);
			// 
			// MyAgentTree
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.treeView1);
			this.Name = "MyAgentTree";
			this.Size = new System.Drawing.Size(307, 335);
			this.Load += new System.EventHandler(this.MyAgentTree_Load);
			this.treeMenu.ResumeLayout(false);
			this.departmentMenu.ResumeLayout(false);
			this.agentMenu.ResumeLayout(false);
			this.customerMenu.ResumeLayout(false);
			this.myinfoMenu.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
