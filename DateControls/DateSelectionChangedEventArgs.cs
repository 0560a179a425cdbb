using System;

namespace DateControls
{
   /// <summary>
   /// Event data for a change of the chosen date: the newly chosen date.
   /// </summary>
   public class DateSelectionChangedEventArgs : EventArgs
   {
      private DateTime selectedDate;

      public DateSelectionChangedEventArgs( DateTime selectedDate )
      {
         this.selectedDate = selectedDate;
      }

      public DateTime SelectedDate
      {
         get { return selectedDate; }
      }
   }
}
