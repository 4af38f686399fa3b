using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using autodeploy.Controls.GridView;
using EvteTo.CustomControls.GridViewEx.Columns;
using EvteTo.CustomControls.GridViewEx.Painters;
using EvteTo.net.RBDAutomation;
using VpxClientCommon.Util;

namespace autodeploy.cltmenu
{
  /// <summary>
  /// Base of the tab views: a strip of action buttons over a grid. The data is read on a worker
  /// thread when the view is shown while stale, and the grid is filled on the UI thread.
  /// </summary>
  public class ucGridView : EvteTo.CustomControls.ViewEx
  {
    /// <summary>
    /// Shows the wizards and messages of the views; null shows them modal over the view. Tests set
    /// it to answer the form they are handed without a user.
    /// </summary>
    public static Func<Form, DialogResult> DialogHook;

    public RefreshMessageEventHandler refreshMessage;
    protected GridViewEx _grid;
    protected FlowLayoutPanel _pnlButtons;
    private bool stale = true;

    public ucGridView()
    {
      this._grid = new GridViewEx();
      this._pnlButtons = new FlowLayoutPanel();
      ((System.ComponentModel.ISupportInitialize)(this._grid)).BeginInit();
      this.SuspendLayout();
      // 
      // _grid
      // 
      this._grid.AllowColumnReorder = false;
      this._grid.AllowUserToAddRows = false;
      this._grid.AllowUserToDeleteRows = false;
      this._grid.AllowUserToResizeRows = false;
      this._grid.BackgroundColor = System.Drawing.Color.White;
      this._grid.BorderStyle = BorderStyle.None;
      this._grid.CellBorderStyle = DataGridViewCellBorderStyle.None;
      this._grid.ColumnHeadersDefaultCellStyle.Font = new System.Drawing.Font("Tahoma", 8.25F);
      this._grid.ColumnHeadersHeight = 18;
      this._grid.DefaultCellStyle.BackColor = System.Drawing.SystemColors.Window;
      this._grid.DefaultCellStyle.Font = new System.Drawing.Font("Tahoma", 8.25F);
      this._grid.DefaultCellStyle.SelectionBackColor = System.Drawing.SystemColors.Highlight;
      this._grid.DefaultCellStyle.SelectionForeColor = System.Drawing.Color.Black;
      this._grid.Dock = DockStyle.Fill;
      this._grid.GridColor = System.Drawing.SystemColors.Window;
      this._grid.MultiSelect = false;
      this._grid.Name = "_grid";
      this._grid.ReadOnly = true;
      this._grid.RowBackgroundColorActive = System.Drawing.SystemColors.Window;
      this._grid.RowBackgroundColorDisabled = System.Drawing.SystemColors.Window;
      this._grid.RowBackgroundColorInactive = System.Drawing.SystemColors.Window;
      this._grid.RowHeadersVisible = false;
      this._grid.RowSelectedBorderColorActive = System.Drawing.Color.SteelBlue;
      this._grid.RowSelectedBorderColorInactive = System.Drawing.Color.FromArgb(76, 134, 183);
      this._grid.SelectedCellBorderColor = System.Drawing.Color.Blue;
      this._grid.SelectedRowBackgroundColorActive = System.Drawing.Color.LightSteelBlue;
      this._grid.SelectedRowBackgroundColorInactive = System.Drawing.Color.FromArgb(235, 240, 247);
      this._grid.SortColumnBackgroundColor = System.Drawing.Color.WhiteSmoke;
      this._grid.DataError += delegate { };
      // 
      // _pnlButtons
      // 
      this._pnlButtons.AutoSize = true;
      this._pnlButtons.Dock = DockStyle.Top;
      this._pnlButtons.Name = "_pnlButtons";
      // 
      // ucGridView
      // 
      this.Controls.Add(this._grid);
      this.Controls.Add(this._pnlButtons);
      this.Font = new System.Drawing.Font("Tahoma", 8.25F);
      this.Size = new System.Drawing.Size(704, 400);
      ((System.ComponentModel.ISupportInitialize)(this._grid)).EndInit();
      this.ResumeLayout(false);
    }

    /// <summary>
    /// The grid; each row's Tag holds the object it shows.
    /// </summary>
    public GridViewEx Grid
    {
      get { return _grid; }
    }

    public bool needRefresh
    {
      set { stale = value; }
    }

    public bool loadingMode
    {
      set
      {
        _grid.Enabled = !value;
        UseWaitCursor = value;
      }
    }

    public void visibleChanged()
    {
      if (stale && Visible)
        Reload();
    }

    protected override void OnVisibleChanged(EventArgs e)
    {
      base.OnVisibleChanged(e);
      visibleChanged();
    }

    /// <summary>
    /// Reads the rows again (Fetch) and shows them.
    /// </summary>
    public void Reload()
    {
      stale = false;
      loadingMode = true;
      List<object[]> rows = new List<object[]>();
      Run(delegate { Fetch(rows); }, delegate
      {
        _grid.Rows.Clear();
        foreach (object[] row in rows)
          SetRow(_grid.Rows[_grid.Rows.Add()], row);
      });
    }

    /// <summary>
    /// Runs on the worker thread; adds one entry per row: the row's object, then its cell values.
    /// </summary>
    protected virtual void Fetch(List<object[]> rows)
    {
    }

    /// <summary>
    /// A true value shows "Yes" with the selected image, false shows nothing.
    /// </summary>
    protected void SetRow(DataGridViewRow row, object[] values)
    {
      row.Tag = values[0];
      for (int i = 1; i < values.Length; i++)
      {
        if (values[i] is bool)
        {
          bool yes = (bool)values[i];
          row.Cells[i - 1].Value = yes ? "Yes" : null;
          ((GridViewExImageCell)row.Cells[i - 1]).Image = yes ? autodeploy.Properties.Resources.selected : null;
        }
        else
          row.Cells[i - 1].Value = values[i];
      }
    }

    protected object Selected
    {
      get { return _grid.SelectedRows.Count > 0 ? _grid.SelectedRows[0].Tag : null; }
    }

    /// <summary>
    /// Runs work on a worker thread, then done on the UI thread; an error of either is logged and
    /// shown. Without a window handle (a view never shown) both run at once on this thread.
    /// </summary>
    protected void Run(SetNoArgsDelegate work, SetNoArgsDelegate done)
    {
      if (IsHandleCreated)
        ThreadPool.QueueUserWorkItem(delegate { Work(work, done); });
      else
        Work(work, done);
    }

    private void Work(SetNoArgsDelegate work, SetNoArgsDelegate done)
    {
      Exception error = null;
      try
      {
        work();
      }
      catch (Exception ex)
      {
        error = ex;
      }
      SetNoArgsDelegate end = delegate
      {
        try
        {
          if (error == null && done != null)
            done();
        }
        catch (Exception ex)
        {
          error = ex;
        }
        loadingMode = false;
        if (error != null)
        {
          Globals.LogException(error);
          Dialogs.ShowException(error);
        }
      };
      try
      {
        if (InvokeRequired)
          BeginInvoke(end);
        else
          end();
      }
      catch (Exception ex)
      {
        Globals.LogException(ex);
      }
    }

    /// <summary>
    /// After a change: pvMainPXE's refreshMessage marks the views stale and shows the visible ones
    /// again; a view without it reads its data again itself.
    /// </summary>
    protected void Changed()
    {
      if (refreshMessage == null)
        Reload();
      else
      {
        refreshMessage();
        visibleChanged();
      }
    }

    protected DialogResult ShowModal(Form form)
    {
      return DialogHook != null ? DialogHook(form) : form.ShowDialog(this);
    }

    protected static IEnumerable<VCenter> Servers()
    {
      List<VCenter> servers = new List<VCenter>();
      if (Globals.vCenter != null)
        foreach (VCenter vc in Globals.vCenter.Values)
          if (vc.valid)
            servers.Add(vc);
      return servers;
    }

    protected static VCenter Server(RbdClient client)
    {
      foreach (VCenter vc in Servers())
        if (vc.rbdClient == client)
          return vc;
      return null;
    }

    protected void AddColumn(string name, string header, int width)
    {
      GridViewExTextImageColumn col = new GridViewExTextImageColumn();
      col.HeaderText = header;
      col.ImagePosition = PaintPosition.Left;
      col.Name = name;
      col.ReadOnly = true;
      col.TextPosition = PaintPosition.Left;
      col.Width = width;
      _grid.Columns.Add(col);
    }

    protected void AddImageColumn(string name, string header, int width)
    {
      GridViewExImageColumn col = new GridViewExImageColumn();
      col.CellImagePosition = PaintPosition.Left;
      col.HeaderText = header;
      col.Image = null;
      col.Name = name;
      col.ReadOnly = true;
      col.Width = width;
      _grid.Columns.Add(col);
    }

    protected void AddButton(string name, string text, SetNoArgsDelegate action)
    {
      Button button = new Button();
      button.AutoSize = true;
      button.Name = name;
      button.Text = text;
      button.Click += delegate { action(); };
      _pnlButtons.Controls.Add(button);
    }
  }
}
