/*
 * Holds one DLC bundle's name, its expected local file path and the AssetBundle once loaded. Both
 * states are computed on each access: downloaded means a file exists at the path, loaded means the
 * AssetBundle field is set.
 */
using UnityEngine;
using System.IO;

namespace DLCSystem
{
    public class DLCContent
    {
        private string name;
        private string path;

        public AssetBundle AssetBundle;

        public DLCContent(string name, string path)
        {
            this.name = name;
            this.path = path;
        }

        public string Path
        {
            get
            {
                return this.path;
            }
        }

        public string Name
        {
            get
            {
                return this.name;
            }
        }

        public bool IsDownloaded
        {
            get
            {
                return File.Exists(this.path);
            }
        }

        public bool IsLoaded
        {
            get
            {
                return this.AssetBundle != null;
            }
        }
    }
}
