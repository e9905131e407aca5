using System;

namespace BrataRen.Framework.Model
{
    // Player metrics kept with the player's data.
    public class InnerMetrics
    {
        public DateTime FirstSession { get; set; }
    }
}
