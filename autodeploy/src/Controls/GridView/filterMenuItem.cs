/*
 * Builds a context menu with one checkable item per grid column whose Tag is true, and turns
 * clicks on those items into a delayed Tick event. A click flips the item's check mark and enables
 * a 3-second timer. When the timer fires it disables itself and raises Tick, so clicks made while
 * it is already running add no further Tick. getFilterMenu and ToString read the check states from
 * the same item list the menu holds.
 */
using System;

using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel;

namespace autodeploy.Controls.GridView
{
    public class filterMenuItem
    {

        public event EventHandler Tick;
        private System.Windows.Forms.ContextMenu _filterContextMenu;
        private List<System.Windows.Forms.MenuItem> _mnuList;
        private System.Windows.Forms.Timer _tmrRefreshSearch;
        public bool TimerEnabled { get { return _tmrRefreshSearch.Enabled; } set { _tmrRefreshSearch.Enabled = value; } }

        /// <summary>
        /// A null container is replaced by a new one, so the timer always has an owner. _gridView
        /// must be a GridViewEx, or the cast throws. Each item starts checked when its column is
        /// visible, and carries the column Name.
        /// </summary>
        public filterMenuItem(System.ComponentModel.IContainer components, Object _gridView)
        {
            if (components == null)
            {
               components = new System.ComponentModel.Container();
            }

            GridViewEx myGridView = (GridViewEx)_gridView;

            _tmrRefreshSearch = new System.Windows.Forms.Timer(components);
            this._tmrRefreshSearch.Interval = 3000;
            this._tmrRefreshSearch.Tick += new System.EventHandler(this._tmrRefreshSearch_Tick);

          
           _filterContextMenu = new System.Windows.Forms.ContextMenu();
           _filterContextMenu.Collapse += new System.EventHandler(this._filterContextMenu_Collapse);

           _mnuList = new List<MenuItem>(myGridView.Columns.Count);

           // Filter is applied only to columns ( filterable property is true )
           for ( int count = 0 ; count <  myGridView.Columns.Count ; count++ )
           {
                // Tag must be null or a bool, since any other non-null value makes the cast throw.
                if ( myGridView.Columns[count].Tag != null &&
                    (bool)myGridView.Columns[count].Tag == true )
                    {
                    MenuItem newmnu = new MenuItem(myGridView.Columns[count].HeaderText, new System.EventHandler(this._mnu_Click));
                    newmnu.Checked = myGridView.Columns[count].Visible;
                    newmnu.Name = myGridView.Columns[count].Name;
                    _mnuList.Add(newmnu);
                }
                        
            }
            _filterContextMenu.MenuItems.AddRange(_mnuList.ToArray());

        }

        public ContextMenu filterContextMenu
        {
            get {
                return _filterContextMenu;
            }
        }



        /// <summary>
        /// The timer is disabled before Tick is raised, so it fires once per enable. The 500 ms
        /// sleep then runs on the UI thread.
        /// </summary>
        private void _tmrRefreshSearch_Tick(object sender, EventArgs e)
        {
            _tmrRefreshSearch.Enabled = false;
            if (Tick != null)
            {
                Tick(sender, e);
            }
            System.Threading.Thread.Sleep(500);
        }

        /// <summary>
        /// Keys are column Names, so two filterable columns with the same Name make Add throw.
        /// </summary>
        public Dictionary<string, bool> getFilterMenu()
        {
            Dictionary<string, bool> filterMenu = new Dictionary<string, bool>();
            foreach (MenuItem mnu in _mnuList)
            {
                filterMenu.Add(mnu.Name, mnu.Checked);
            }
            return filterMenu;
        }

        /// <summary>
        /// Uses header text, not Name. For example, checked "Host" and "Status" give "Host, Status
        /// contains :". With no item checked it returns "No Search Filter".
        /// </summary>
        public override string ToString()
        {

            List<string> activeList = new List<string>();
            foreach (MenuItem mnu in _mnuList)
            {
                if (mnu.Checked)
                {
                    activeList.Add(mnu.Text);
                }
            }

            StringBuilder stb = new StringBuilder();
            if (activeList.Count > 0)
            {
                for (int i = 0; i < activeList.Count - 1 ; i++)
                {
                    stb.Append(activeList[i] ); 
                    stb.Append(", ");
                }
                stb.Append(activeList[activeList.Count - 1]);
                stb.Append(" contains :");
                return stb.ToString();

            }
            else
            {
                return "No Search Filter";
            }
        }
        private void _filterContextMenu_Collapse(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Flipping the check does not change the menu list itself. The caller learns of the change
        /// only through the later Tick.
        /// </summary>
        private void _mnu_Click(object sender, System.EventArgs e)
        {
            ((MenuItem)sender).Checked = !((MenuItem)sender).Checked;
            _tmrRefreshSearch.Enabled = true; 
            Application.DoEvents();
        }
    }
}
