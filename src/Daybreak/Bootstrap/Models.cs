/*
 * The setup config that a session fetches: the applications on offer, the config's gestalt
 * (its format generation) and the disk space an install needs.
 */
using System.Collections.Generic;

namespace Daybreak.Bootstrap.Models
{
    public class BootstrapConfig
    {
        public List<BootstrapApplication> Applications { get; set; }

        public int Gestalt { get; set; }

        /// <summary>
        /// In bytes.
        /// </summary>
        public long RequiredDiskSpace { get; set; }
    }

    public class BootstrapApplication
    {
        public string CanonicalName { get; set; }
    }
}
