/*
 * Fills a docked list box with the messages raised by the static RbdClient.UploadMessage event.
 * The handler moves to the UI thread when called from another thread, and Dispose unsubscribes so
 * that the static event no longer references this control.
 */
using System.Windows.Forms;
using EvteTo.net.RBDAutomation;

namespace autodeploy.cltmenu
{
  /// <summary>
  /// Lists the upload and download progress messages of the Auto Deploy library.
  /// </summary>
  public class ucDownloader : EvteTo.CustomControls.ViewEx
  {
    private ListBox _lstMessages;

    public ucDownloader()
    {
      this._lstMessages = new ListBox();
      this._lstMessages.Dock = DockStyle.Fill;
      this._lstMessages.Name = "_lstMessages";
      this.Controls.Add(this._lstMessages);
      this.Name = "ucDownloader";
      RbdClient.UploadMessage += OnUploadMessage;
    }

    private void OnUploadMessage(string message)
    {
      if (InvokeRequired)
        BeginInvoke(new UploadMessageEventHandler(OnUploadMessage), message);
      else
        _lstMessages.Items.Add(message);
    }

    protected override void Dispose(bool disposing)
    {
      RbdClient.UploadMessage -= OnUploadMessage;
      base.Dispose(disposing);
    }
  }
}
