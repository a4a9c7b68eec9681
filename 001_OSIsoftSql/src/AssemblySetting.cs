/*
 * Reads a settings dictionary from an XML file whose path is an assembly's code base plus
 * ".config", parsing the first assemblySettings element with the framework's
 * DictionarySectionHandler. Each constructor loads the dictionary once into a field, and Item
 * looks keys up in it. A load failure is shown in a message box and leaves the dictionary null.
 */
using System;
using System.Xml;
using System.Reflection;
using System.Windows.Forms;
using System.Collections;
using System.Configuration;

namespace OSIsoft.Sql
{
  public class AssemblySetting
  {
    private IDictionary settings;

    public AssemblySetting()
    {
      // GetCallingAssembly here yields the assembly whose code called this constructor, so the
      // settings come from that caller's config file.
      settings = GetConfig(Assembly.GetCallingAssembly());
    }

    public AssemblySetting(Assembly asm)
    {
      settings = GetConfig(asm);
    }

    public static IDictionary LoadSetting()
    {
      // The parameterless constructor is called from this method, so the calling assembly is this
      // library and LoadSetting reads this library's own config, whoever calls it.
      AssemblySetting assemblySetting = new AssemblySetting();
      return assemblySetting.settings;
    }

    public string Item(string key)
    {
      string ret = null;
      if (settings != null)
      {
        // A missing key, a non-string value and a null dictionary all become an empty string
        // below, so callers can't tell them apart from an empty setting.
        ret = settings[key] as string;
      }
      if (ret == null)
      {
        return "";
      }
      else
      {
        return ret;
      }
    }

    public IDictionary GetConfig()
    {
      return GetConfig(Assembly.GetCallingAssembly());
    }

    public IDictionary GetConfig(Assembly asm)
    {
      IDictionary ret = null;
      string configPath;

      try
      {       
        // CodeBase is a file URI, which XmlTextReader accepts as a location.
        configPath = asm.CodeBase + ".config";
        XmlDocument document = new XmlDocument();
        using (XmlTextReader reader = new XmlTextReader(configPath))
        {
          // With no resolver, external DTDs and entities are not fetched while loading.
          reader.XmlResolver = null;
          document.Load(reader);
        }
        // GetElementsByTagName matches on the qualified name; the first match whose local name is
        // also assemblySettings is parsed, and with none the method returns null.
        XmlNodeList nodes = document.GetElementsByTagName("assemblySettings");
        foreach (XmlNode node in nodes)
        {
          if (node.LocalName == "assemblySettings")
          {
            DictionarySectionHandler handler = new DictionarySectionHandler();
            // The handler reads the key and value attributes of the element's add children into a
            // dictionary.
            ret = handler.Create(null, null, node) as IDictionary;
            return ret;
          }
        }
        ret = null;
      }
      catch (Exception ex)
      {
        // Any failure, such as a missing config file, reaches the user only as a message box and
        // yields null.
        MessageBox.Show(ex.Message);
        ret = null;
      }
      return ret;
    }
  }
}
