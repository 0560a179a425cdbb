/*
 * Declares a void delegate type taking a sender object and DateSelectionChangedEventArgs.
 */
using System;

namespace DateControls
{
   public delegate void DateSelectionChangedEventHandler( Object sender, DateSelectionChangedEventArgs e );
}
