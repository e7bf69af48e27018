using System.Diagnostics;
using System.CodeDom.Compiler;
using System.Resources;
using System.Globalization;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Kalender1.Properties
{
  [DebuggerNonUserCode]
  [CompilerGenerated]
  [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
  internal class Resources
  {
    private static ResourceManager resourceMan;

    private static CultureInfo resourceCulture;

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    internal static ResourceManager ResourceManager
    {
      get
      {
        if (object.ReferenceEquals(Kalender1.Properties.Resources.resourceMan, null))
        {
          ResourceManager resourceManager = new ResourceManager("Kalender1.Properties.Resources", typeof(Kalender1.Properties.Resources).Assembly);
          Kalender1.Properties.Resources.resourceMan = resourceManager;
        }
        return Kalender1.Properties.Resources.resourceMan;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    internal static CultureInfo Culture
    {
      get
      {
        return Kalender1.Properties.Resources.resourceCulture;
      }
      set
      {
        Kalender1.Properties.Resources.resourceCulture = value;
      }
    }

    internal Resources()
    {
    }
  }

}
