/*
 * Attribute holding one path string, kept as given in its public Path field.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace TellaDor.Services.Interop
{
    public class TPSource  :  Attribute
    {
        public string Path;
        public TPSource(string path)
        {
            Path = path;
        }
    }


}
