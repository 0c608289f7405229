/*
 * Shows one chat customer in a panel: a toolbar with the customer's name and online status,
 * rating, latest note and a tools menu, above an HTML view filled with the customer's details.
 * SetInfo must run once after construction, because it sets the customer and client that every
 * other method uses. It subscribes to the chat client and to the shared app client, sends a
 * request for the customer's stored data, and queues loading of the HTML page. AppClient_AllEvent
 * turns the data reply into the Notes button's text and tooltip. client_AllEvent refreshes the
 * status on user and connection events and sets the rating label on rating messages.
 */
using System;
using System.Windows.Forms;

namespace LiveSupport.Controls
{
    public partial class MySupportPanel : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Label texts for ratings 0 to 5, chosen by the rating switch in client_AllEvent; they are
        /// public so callers can replace them.
        /// </summary>
        public string RatingLevel0 = "Not Rated";       // Rating === 0
        public string RatingLevel5 = "Very Good";       // Rating === 5
        public string RatingLevel4 = "Good";            // Rating === 4
        public string RatingLevel3 = "Normal";          // Rating === 3
        public string RatingLevel2 = "Bad";             // Rating === 2
        public string RatingLevel1 = "Very Bad";        // Rating === 1

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton detailsToolStripButton;
        private System.Windows.Forms.ToolStripButton notetextButton;
        private System.Windows.Forms.ToolStripLabel ratingLabel;
        private HtmlControl htmlControl1;
        private System.Windows.Forms.ToolStripDropDownButton toolStripDropDownButton1;
        private System.Windows.Forms.ToolStripMenuItem nudgeToolStripMenuItem;

        /// <summary>
        /// Both stay null until SetInfo, yet UpdateStatus, the click handlers and the event
        /// handlers dereference them, so SetInfo must come first.
        /// </summary>
        private ChatCustomer _customer = null;
        private ChatClient _client = null;

        /// <summary>
        /// Raised with empty arguments when the Push URL menu item is clicked.
        /// </summary>
        public event EventHandler CoBrowseClick;
        private System.Windows.Forms.ToolStripMenuItem pushURLToolStripMenuItem;

        public MySupportPanel()
        {
            InitializeComponent();
            
            Localizer.Instance.Register(this);
        }

        public void SetInfo(ChatCustomer customer, ChatClient client, ChannelMsg msgctrl)
        {
	        this._customer = customer;
	        this._client = client;
	        // Called before subscribing, so the button shows the current status without waiting
	        // for an event.
	        UpdateStatus();
	        client.AllEvent += this.client_AllEvent;
	        MyApp.AppClient.AllEvent += this.AppClient_AllEvent;
	        // The handler uses the captured client, so it detaches from the same instances it
	        // attached to; otherwise the long-lived app client would keep the disposed panel
	        // reachable and keep calling its handler.
	        this.Disposed += delegate
	        {
		        client.AllEvent -= this.client_AllEvent;
		        MyApp.AppClient.AllEvent -= this.AppClient_AllEvent;
	        };
	        // The request is keyed by UserId, and the reply arrives as a CUSTOMERDATA command
	        // handled in AppClient_AllEvent; both subscriptions are already in place when it is
	        // sent.
	        MyApp.AppClient.PushCTSMessage("LSAGENT_COMMAND", null, "LOADCUSTOMERDATA", this._customer.UserId);
	        AsyncManager.AddCallback(delegate
	        {
		        // Each field below is filled by element id after the page is loaded, so ids
		        // missing from the page are simply skipped by SetHtmlText.
		        htmlControl1.LoadDocument(MyApp.CombineBaseDir("customerinfo.html"), true);
		        this.SetHtmlText("DisplayName", customer.DisplayName);
		        this.SetHtmlText("Email", customer.Email);
		        var customDataName = MyApp.AppClient.GetProperty("LS_CustomDataName");
		        // Without an LS_CustomDataName property, the custom data row is hidden instead of
		        // being shown with an empty label.
		        if (!String.IsNullOrEmpty(customDataName))
		        {
			        this.SetHtmlText("CustomDataName", customDataName);
			        this.SetHtmlText("CustomData", customer.CustomData);
		        }
		        else
		        {
			        var customDataRow = htmlControl1.Document.getElementById("CustomDataRow");
			        if (customDataRow != null) customDataRow.style.display = "none";
		        }
		        this.SetHtmlText("Question", customer.Question);
		        this.SetHtmlText("Platform", customer.Platform);
		        this.SetHtmlText("Browser", customer.Browser);
		        this.SetHtmlText("Culture", customer.Culture);
		        this.SetHtmlText("IPAddress", customer.IPAddress);
		        this.SetHtmlText("Url", customer.Url);
		        this.SetHtmlText("Referrer", customer.Referrer);
		        var ipinfo = new IPInfo(customer.IPAddress);
		        this.SetHtmlText("Location", ipinfo.CountryAndCity);
	        });
        }

        private void SetHtmlText(String name, String text)
        {
	        var element = htmlControl1.Document.getElementById(name);
	        // A null text clears the element instead of leaving earlier text in place.
	        if (element != null) element.innerText = text ?? "";
        }

	    void AppClient_AllEvent(string name, string type, object info1, object info2, object info3)
        {
	        if (name == "RAWSTCMSG")
	        {
		        if (type == "LSAGENT_COMMAND")
		        {
			        // Expects info1 to be a string array of command name, user id and XML payload.
			        String[] args = (String[])info1;
			        switch (args[0])
			        {
				        case "CUSTOMERDATA":
					        // Replies for other customers are ignored, since every panel
					        // subscribes to the same app client.
					        if (args[1] == this._customer.UserId)
					        {
						        var cinfo = new CustomerData();
						        cinfo.FromXml(args[2]);
						        if (cinfo.Note.Count == 0)
						        {
							        notetextButton.Text = "Notes";
							        notetextButton.ToolTipText = "";
						        }
						        else
						        {
							        // Example: the note "Call back tomorrow" (18 characters) is
							        // shown as "Call back ..", its first 10 characters plus two
							        // dots; notes of up to 12 characters are shown whole.
							        string last = cinfo.Note[cinfo.Note.Count - 1].NoteText.Trim();
							        if (last.Length > 12)
							        {
								        last = last.Substring(0, 10) + "..";
							        }
							        notetextButton.Text = last;
							        var sb = new System.Text.StringBuilder();
							        // The tooltip lists every note, one per line, in row order;
							        // the final Trim removes the trailing line break.
							        foreach (CustomerData.NoteRow n in cinfo.Note.Rows)
							        {
								        sb.Append(n.NoteText).Append("\r\n");
							        }
							        notetextButton.ToolTipText = sb.ToString().Trim();
						        }
					        }
					        break;
			        }
		        }
	        }
        }
        void client_AllEvent(string name, string type, object info1, object info2, object info3)
        {
	        // Users present at connect time come with READY, without USER events.
	        if (name == "USER" || name == "CONNECTION")
	        {
		        UpdateStatus();
	        }
	        if (name == "RAWSTCMSG")
	        {
		        String[] args = (String[])info1;
		        if (type == "LSAGENTRATING")
		        {
			        // args[0] must be an integer string, because Int32.Parse throws otherwise.
			        // Values outside 0 to 5 leave the label unchanged.
			        int rating = Int32.Parse(args[0]);
			        switch (rating)
			        {
				        case 0:
					        ratingLabel.Text = RatingLevel0;
					        break;
				        case 5:
					        ratingLabel.Text = RatingLevel5;
					        break;
				        case 4:
					        ratingLabel.Text = RatingLevel4;
					        break;
				        case 3:
					        ratingLabel.Text = RatingLevel3;
					        break;
				        case 2:
					        ratingLabel.Text = RatingLevel2;
					        break;
				        case 1:
					        ratingLabel.Text = RatingLevel1;
					        break;
			        }
		        }
	        }
        }

        /// <summary>
        /// Example: an AWAY user named Guest shows "Guest(AWAY)", an ONLINE user shows just
        /// "Guest", and a user the client cannot find shows "Guest(Offline)".
        /// </summary>
        private void UpdateStatus()
        {
	        string displayName = _customer.DisplayName;
	        ChatUser user = _client.FindUser(_customer.UserId);
	        if (user != null)
	        {
		        if (user.OnlineStatus != "ONLINE")
		        {
			        displayName += "(" + user.OnlineStatus + ")";
		        }
	        }
	        else
	        {
		        displayName += "(Offline)";
	        }
	        if (detailsToolStripButton.Text != displayName)
	        {
		        detailsToolStripButton.Text = displayName;
	        }
        }

        private void detailsToolStripButton_Click(object sender, EventArgs e)
        {
	        // The using block disposes the modal dialog once it closes.
	        using (var dlg = new CustomerDetailsForm(this._customer))
	        {
		        dlg.StartPosition = FormStartPosition.CenterParent;
		        dlg.ShowDialog(this);
	        }
        }

        private void notetextButton_Click(object sender, EventArgs e)
        {
	        using (var dlg = new LiveSupport.Forms.CustomerDataForm())
	        {
		        dlg.LoadCustomer(_customer);
		        dlg.ShowDialog(this);
	        }
        }

        private void detailsToolStripButton_MouseHover(object sender, EventArgs e)
        {

        }

        private void detailsToolStripButton_MouseLeave(object sender, EventArgs e)
        {

        }

        private void nudgeToolStripMenuItem_Click(object sender, EventArgs e)
        {
	        // Sends the BUZZ emotion through this customer's chat client.
	        _client.SendEmotion("BUZZ");
        }

        private void pushURLToolStripMenuItem_Click(object sender, EventArgs e)
        {
	        if (CoBrowseClick != null) CoBrowseClick(this, EventArgs.Empty);
        }

	    /// <summary>
	    /// Gives the host direct access to the Push URL menu item.
	    /// </summary>
	    public ToolStripMenuItem GetPushItem()
	    {
		    return pushURLToolStripMenuItem;
	    }
    }
}
