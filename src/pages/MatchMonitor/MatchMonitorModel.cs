/*
 * Empty model type whose only member is a parameterless constructor.
 */
using Newtonsoft.Json.Linq;

using System.Windows;
using System.Windows.Threading;

namespace Just_a_Tool.pages.MatchMonitor
{
    class MatchMonitorModel
    {
        public MatchMonitorModel()
        {

        }
    }
}
