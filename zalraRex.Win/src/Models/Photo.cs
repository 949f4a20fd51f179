/*
 * Plain property bag for one photo's identifier, folder, name, type and base URL, with no logic.
 */
using System;

namespace zalraRex.Models
{
    public class Photo
    {
        public string id { get; set; }

        public string Folder { get; set; }

        public string Name { get; set; }

        public string Type { get; set; }

        public string urlBase { get; set; } 
            
    }
}
