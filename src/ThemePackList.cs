/*
 * Reads and writes the list of theme packs as XML, and works out whether each pack is unlocked and
 * what its name is in the current language. ThemePackList.ReadXml hands each ThemePack element to
 * an XmlSerializer, which calls ThemePack.ReadXml. That method reads the pack's Word children the
 * same way, and the WriteXml methods mirror this on output. A pack counts as unlocked if it is
 * marked free, if its product has a receipt, or if PlayerPrefs holds "1" under the pack id.
 * SetProduct writes that flag, so an unlock found through a receipt is kept.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

#region Serializable classes

public class ThemePackList : IXmlSerializable
{
    public List<ThemePack> packs = new List<ThemePack>();

    #region ISerializable methods
    public XmlSchema GetSchema()
    {
        return null;
    }

    /// <summary>
    /// An empty list element returns at once and leaves packs as it was. Otherwise the loop runs
    /// while the reader sits on a ThemePack element, and each Deserialize call consumes one
    /// element. order numbers the packs by their position in the file, starting at 1, so the third
    /// pack gets 3.
    /// </summary>
    public void ReadXml(XmlReader reader)
    {
        if (reader.IsEmptyElement)
            return;

        XmlSerializer serializer = new XmlSerializer(typeof(ThemePack));
        packs.Clear();
        reader.Read();
        int order = 1;
        while (reader.Name == "ThemePack")
        {
            ThemePack newPack = (ThemePack)serializer.Deserialize(reader);
            newPack.order = order++;
            packs.Add(newPack);
        }
        reader.ReadEndElement();
    }

    public void WriteXml(XmlWriter writer)
    {
        XmlSerializer serializer = new XmlSerializer(typeof(ThemePack));

        for (int i = 0; i < packs.Count; ++i)
            serializer.Serialize(writer, packs[i]);
    }
    #endregion
}

public class ThemePack : IXmlSerializable
{
    public string id = "0", pt = "nome", en = "name", es = "nombre", de = "deutch", fr = "french", it = "italian";
    public int order;
    public bool startsUnlocked, hidden;
    public List<LanguageManager.Word> words = new List<LanguageManager.Word>();
    public UnityEngine.Purchasing.Product product;

    #region Constructors

    public ThemePack()
    {
    }

    public ThemePack(string _id, bool _hidden)
    {
        id = _id;
        hidden = _hidden;
    }

    #endregion

    #region Public methods

    /// <summary>
    /// Keeps the product. If the pack already counts as unlocked, it also stores "1" under the pack
    /// id in PlayerPrefs, so later checks of unlocked succeed even without a product or receipt.
    /// </summary>
    public void SetProduct(UnityEngine.Purchasing.Product prod)
    {
        product = prod;
        if (unlocked)
            if (UnityEngine.PlayerPrefs.GetString(id, "0") != "1")
                UnityEngine.PlayerPrefs.SetString(id, "1");
    }

    #endregion

    #region Properties

    public bool unlocked
    {
        get
        {
            if (startsUnlocked)
                return true;
            if (product != null && product.hasReceipt)
                return true;
            if (UnityEngine.PlayerPrefs.GetString(id, "0") == "1")
                return true;
            return false;
        }
    }

    public string packName
    {
        get
        {
            // Any language code other than pt, es, de, fr or it falls back to the English name.
            if (ResourcesManager.currentLanguageCode == "pt")
                return pt;
            if (ResourcesManager.currentLanguageCode == "es")
                return es;
            if (ResourcesManager.currentLanguageCode == "de")
                return de;
            if (ResourcesManager.currentLanguageCode == "fr")
                return fr;
            if (ResourcesManager.currentLanguageCode == "it")
                return it;
            return en;
        }
    }

    #endregion

    #region ISerializable methods
    public XmlSchema GetSchema()
    {
        return null;
    }

    /// <summary>
    /// The id, free and six language attributes are read first. A missing attribute makes
    /// GetAttribute return null, and the Replace or bool.Parse call then throws. A backslash
    /// followed by n in a name becomes a real line break, undoing the escaping done in WriteXml.
    /// </summary>
    public void ReadXml(XmlReader reader)
    {
        XmlSerializer serializer = new XmlSerializer(typeof(LanguageManager.Word));

        words.Clear();
        product = null;
        id = reader.GetAttribute("id");
        startsUnlocked = (bool.Parse(reader.GetAttribute("free")) ? true : false);
        pt = reader.GetAttribute("pt").Replace("\\n", "\n");
        en = reader.GetAttribute("en").Replace("\\n", "\n");
        es = reader.GetAttribute("es").Replace("\\n", "\n");
        de = reader.GetAttribute("de").Replace("\\n", "\n");
        fr = reader.GetAttribute("fr").Replace("\\n", "\n");
        it = reader.GetAttribute("it").Replace("\\n", "\n");

        // A pack with no words is written as an empty element, which has no end tag to read.
        if (reader.IsEmptyElement)
        {
            reader.Read();
            return;
        }
        reader.Read();

        // Each Deserialize call reads one Word element and moves the reader past it, so the loop
        // stops at the pack's end tag.
        while (reader.Name == "Word")
        {
            LanguageManager.Word word = (LanguageManager.Word)serializer.Deserialize(reader);
            words.Add(word);
        }

        reader.ReadEndElement();
    }

    public void WriteXml(XmlWriter writer)
    {
        XmlSerializer serializer = new XmlSerializer(typeof(LanguageManager.Word));

        writer.WriteAttributeString("id", id);
        // bool.ToString writes True or False, which bool.Parse in ReadXml accepts. order is not
        // written because ReadXml derives it from position.
        writer.WriteAttributeString("free", startsUnlocked.ToString());
        writer.WriteAttributeString("pt", pt.Replace("\n", "\\n"));
        writer.WriteAttributeString("en", en.Replace("\n", "\\n"));
        writer.WriteAttributeString("es", es.Replace("\n", "\\n"));
        writer.WriteAttributeString("de", de.Replace("\n", "\\n"));
        writer.WriteAttributeString("fr", fr.Replace("\n", "\\n"));
        writer.WriteAttributeString("it", it.Replace("\n", "\\n"));

        for (int i = 0; i < words.Count; ++i)
            serializer.Serialize(writer, words[i]);
    }
    #endregion
}

#endregion
