using System;

namespace DateControls
{
   /// <summary>
   /// Event data for typed text that is not a valid date: that text.
   /// </summary>
   public class InvalidEntryEventArgs : EventArgs
   {
      private string text;

      public InvalidEntryEventArgs( string text )
      {
         this.text = text;
      }

      public string Text
      {
         get { return text; }
      }
   }
}
