// Stand-in for XNA Framework 3.1's content manager and storage: no file is read, every asset loads
// blank, and the title's location is the program's folder.
using System;

namespace Microsoft.Xna.Framework.Content
{
    public class ContentManager
    {
        private string _rootDirectory = string.Empty;

        internal ContentManager()
        {
        }

        public string RootDirectory { get { return _rootDirectory; } set { _rootDirectory = value; } }

        public virtual T Load<T>(string assetName)
        {
            return (T)Activator.CreateInstance(typeof(T), true);
        }
    }
}

namespace Microsoft.Xna.Framework.Storage
{
    public sealed class StorageContainer
    {
        private StorageContainer()
        {
        }

        public static string TitleLocation { get { return AppContext.BaseDirectory; } }
    }
}
