/*
 * Holds a photo's id, folder, name, type and base URL as settable strings.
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
