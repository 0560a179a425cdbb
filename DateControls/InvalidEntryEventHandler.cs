/*
 * Declares a void delegate type taking a sender object and InvalidEntryEventArgs.
 */
using System;

namespace DateControls
{
   public delegate void InvalidEntryEventHandler( Object sender, InvalidEntryEventArgs e );
}
