/*
 * Supplies the property-change notification that the view models inherit. It raises
 * PropertyChanged for the given name, or for the calling member's name when none is passed, only
 * when a handler is subscribed, and writes a console trace.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System;


namespace Just_a_Tool
{
    public abstract class BaseViewModel : INotifyPropertyChanged
    {

        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged([CallerMemberName] string propertyname = null)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyname));
                Console.WriteLine("bin bei baseview" + propertyname);
            }
        }
    }
}
