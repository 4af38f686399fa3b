/*
 * Holds a tab's button, view and state; a new tab starts as NotCreated with its current position
 * equal to the position it was given.
 */
using VpxClientCommon;
using EvteTo.CustomControls;

namespace autodeploy
{
   internal class TabData
   {
      public ViewEx View;
      public ButtonEx Button;
      public TabState State;
      public int CurrentIndex;
      public int OriginalIndex;

      public TabData(ButtonEx button, ViewEx view, int index)
      {
         Button = button;
         View = view;
         OriginalIndex = index;
         CurrentIndex = index;
         State = TabState.NotCreated;
      }
   }
}
