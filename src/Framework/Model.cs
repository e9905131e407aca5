/*
 * A metrics record carrying one settable first-session timestamp.
 */
using System;

namespace BrataRen.Framework.Model
{
    public class InnerMetrics
    {
        public DateTime FirstSession { get; set; }
    }
}
