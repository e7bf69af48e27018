using Kalender1.Utilities;

namespace Kalender1.Globalisation
{
    /// <summary>
    /// Liefert Texte zu Ressourcen-Schlüsseln, nachgeschlagen wie bei TG.get
    /// </summary>
    public class ResourceProvider
    {
        private static ResourceProvider _current = new ResourceProvider();
        public static ResourceProvider Current { get { return _current; } }

        public string Res(string pKey)
        {
            return TG.get(pKey);
        }
    }
}
