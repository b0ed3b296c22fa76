/*
 * Maps the running graphics device to a quality level from 1 to 4. A static table of device names
 * and levels is built once in the static constructor. GetLevel compares
 * SystemInfo.graphicsDeviceName with each name by exact equality and returns the level of the
 * first match. When no name matches, it falls back on video memory: 2000 MB or more gives 4 and
 * anything less gives 1, so an unlisted device never gets 2 or 3. The table is private and is not
 * changed after construction, so every call reads the same data.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// One table row: a device name and the level GetLevel returns when that name matches.
/// </summary>
public class GraphicsCard
{
    /// <summary>
    /// Compared with SystemInfo.graphicsDeviceName by ordinal, case-sensitive string equality, so
    /// spacing, case and marks such as "(TM)" must match the reported name exactly.
    /// </summary>
    public string Name;
    /// <summary>
    /// Values in the table lie between 1 and 4, the same range the memory fallback in GetLevel
    /// returns.
    /// </summary>
    public int Level;

    public GraphicsCard(string name, int level)
    {
        Name = name;
        Level = level;
    }
}

public class GraphicsCardDistinguish
{
    /// <summary>
    /// Filled only by the static constructor and read only by GetLevel; no code here adds or
    /// removes entries afterwards.
    /// </summary>
    private static List<GraphicsCard> GraphicsCardList;

    /// <summary>
    /// The runtime runs this once, before GetLevel first touches the list, so the table is always
    /// complete when it is searched.
    /// </summary>
    static GraphicsCardDistinguish()
    {
        GraphicsCardList = new List<GraphicsCard>();
        // Order matters only if a name appeared twice, since FirstOrDefault takes the first match;
        // otherwise new entries can go anywhere in the list.
        GraphicsCardList.Add(new GraphicsCard("Radeon RX 590 Series", 4));
        GraphicsCardList.Add(new GraphicsCard("NVIDIA GeForce RTX 2080 Ti", 4));
        GraphicsCardList.Add(new GraphicsCard("NVIDIA GeForce RTX 2080", 4));
        GraphicsCardList.Add(new GraphicsCard("NVIDIA GeForce RTX 2070", 4));
        GraphicsCardList.Add(new GraphicsCard("NVIDIA GeForce RTX 2060", 4));
        GraphicsCardList.Add(new GraphicsCard("NVIDIA GeForce MX150", 2));
        GraphicsCardList.Add(new GraphicsCard("NVIDIA GeForce MX130", 2));
        GraphicsCardList.Add(new GraphicsCard("NVIDIA GeForce GTX 980M", 4));
        GraphicsCardList.Add(new GraphicsCard("NVIDIA GeForce GTX 980 Ti", 4));
        GraphicsCardList.Add(new GraphicsCard("NVIDIA GeForce GTX 980", 4));
        GraphicsCardList.Add(new GraphicsCard("NVIDIA GeForce GTX 970M", 4));
        GraphicsCardList.Add(new GraphicsCard("NVIDIA GeForce GTX 970", 4));
        GraphicsCardList.Add(new GraphicsCard("NVIDIA GeForce GTX 965M", 4));
        GraphicsCardList.Add(new GraphicsCard("NVIDIA GeForce GTX 960M", 4));
        GraphicsCardList.Add(new GraphicsCard("NVIDIA GeForce GTX 960", 4));
        GraphicsCardList.Add(new GraphicsCard("NVIDIA GeForce GTX 950M", 4));
        GraphicsCardList.Add(new GraphicsCard("NVIDIA GeForce GTX 950", 4));
        GraphicsCardList.Add(new GraphicsCard("NVIDIA GeForce GTX 860M", 4));
        GraphicsCardList.Add(new GraphicsCard("NVIDIA GeForce GTX 850M", 4));
        GraphicsCardList.Add(new GraphicsCard("NVIDIA GeForce GTX 770", 4));
        GraphicsCardList.Add(new GraphicsCard("NVIDIA GeForce GTX 760", 4));
        GraphicsCardList.Add(new GraphicsCard("NVIDIA GeForce GTX 750 Ti", 4));
        GraphicsCardList.Add(new GraphicsCard("NVIDIA GeForce GTX 750", 3));
        GraphicsCardList.Add(new GraphicsCard("NVIDIA GeForce GTX 660", 4)); 
        GraphicsCardList.Add(new GraphicsCard("NVIDIA GeForce GTX 650 Ti", 4)); 
        GraphicsCardList.Add(new GraphicsCard("NVIDIA GeForce GTX 650", 4)); 
        GraphicsCardList.Add(new GraphicsCard("NVIDIA GeForce GTX 550 Ti", 2)); 
        GraphicsCardList.Add(new GraphicsCard("NVIDIA GeForce GTX 1660 Ti", 4)); 
        GraphicsCardList.Add(new GraphicsCard("NVIDIA GeForce GTX 1660", 4)); 
        GraphicsCardList.Add(new GraphicsCard("NVIDIA GeForce GTX 1650", 4)); 
        GraphicsCardList.Add(new GraphicsCard("NVIDIA GeForce GTX 1080 Ti", 4)); 
        GraphicsCardList.Add(new GraphicsCard("NVIDIA GeForce GTX 1080", 4)); 
        GraphicsCardList.Add(new GraphicsCard("NVIDIA GeForce GTX 1070 Ti", 4)); 
        GraphicsCardList.Add(new GraphicsCard("NVIDIA GeForce GTX 1070", 4)); 
        GraphicsCardList.Add(new GraphicsCard("NVIDIA GeForce GTX 1060", 4)); 
        GraphicsCardList.Add(new GraphicsCard("NVIDIA GeForce GTX 1050 Ti", 4)); 
        GraphicsCardList.Add(new GraphicsCard("NVIDIA GeForce GTX 1050", 4));
        GraphicsCardList.Add(new GraphicsCard("NVIDIA GeForce GTS 450", 1));
        GraphicsCardList.Add(new GraphicsCard("NVIDIA GeForce GT 740M", 2));
        GraphicsCardList.Add(new GraphicsCard("NVIDIA GeForce GT 740", 2));
        GraphicsCardList.Add(new GraphicsCard("NVIDIA GeForce GT 730", 2));
        GraphicsCardList.Add(new GraphicsCard("NVIDIA GeForce GT 720M", 1));
        GraphicsCardList.Add(new GraphicsCard("NVIDIA GeForce GT 710", 1));
        GraphicsCardList.Add(new GraphicsCard("NVIDIA GeForce GT 640", 1));
        GraphicsCardList.Add(new GraphicsCard("NVIDIA GeForce GT 630", 1));
        GraphicsCardList.Add(new GraphicsCard("NVIDIA GeForce GT 610", 1));
        GraphicsCardList.Add(new GraphicsCard("NVIDIA GeForce GT 1030", 3));
        GraphicsCardList.Add(new GraphicsCard("NVIDIA GeForce 940MX", 2));
        GraphicsCardList.Add(new GraphicsCard("NVIDIA GeForce 940M", 2));
        GraphicsCardList.Add(new GraphicsCard("NVIDIA GeForce 920MX", 2));
        GraphicsCardList.Add(new GraphicsCard("NVIDIA GeForce 920M", 2));
        GraphicsCardList.Add(new GraphicsCard("NVIDIA GeForce 840M", 2));
        GraphicsCardList.Add(new GraphicsCard("NVIDIA GeForce 210", 1));
        GraphicsCardList.Add(new GraphicsCard("Intel Valleyview Baytrail", 1));
        GraphicsCardList.Add(new GraphicsCard("Intel UHD Graphics 630", 1));
        GraphicsCardList.Add(new GraphicsCard("Intel UHD Graphics 620", 1));
        GraphicsCardList.Add(new GraphicsCard("Intel Sandy Bridge", 1));
        GraphicsCardList.Add(new GraphicsCard("Intel Ivy Bridge", 1));
        GraphicsCardList.Add(new GraphicsCard("Intel HD Graphics 630", 1));
        GraphicsCardList.Add(new GraphicsCard("Intel HD Graphics 620", 1));
        GraphicsCardList.Add(new GraphicsCard("Intel HD Graphics 5500", 1));
        GraphicsCardList.Add(new GraphicsCard("Intel HD Graphics 530", 1));
        GraphicsCardList.Add(new GraphicsCard("Intel HD Graphics 520", 1));
        GraphicsCardList.Add(new GraphicsCard("Intel HD Graphics 4600", 1));
        GraphicsCardList.Add(new GraphicsCard("Intel HD Graphics 4400", 1));
        GraphicsCardList.Add(new GraphicsCard("Intel HD Graphics 4000", 1));
        GraphicsCardList.Add(new GraphicsCard("Intel HD Graphics 3000", 1));
        GraphicsCardList.Add(new GraphicsCard("Intel HD Graphics 2000", 1));
        // A short name like this matches only a device that reports exactly this string, not
        // longer names that begin with it, because the lookup tests full equality and not a
        // prefix.
        GraphicsCardList.Add(new GraphicsCard("Intel HD Graphics", 1));
        GraphicsCardList.Add(new GraphicsCard("Intel Haswell", 1));
        GraphicsCardList.Add(new GraphicsCard("Intel Cherryview Cherrytrail", 1));
        GraphicsCardList.Add(new GraphicsCard("ATI Radeon HD 5450", 1));
        GraphicsCardList.Add(new GraphicsCard("AMD Radeon Vega 8 Graphics", 1));
        GraphicsCardList.Add(new GraphicsCard("AMD Radeon RX Vega", 1));
        GraphicsCardList.Add(new GraphicsCard("AMD Radeon RX 580", 4));
        GraphicsCardList.Add(new GraphicsCard("AMD Radeon RX 570", 4));
        GraphicsCardList.Add(new GraphicsCard("AMD Radeon RX 560", 4));
        GraphicsCardList.Add(new GraphicsCard("AMD Radeon RX 550", 4));
        GraphicsCardList.Add(new GraphicsCard("AMD Radeon RX 480", 4));
        GraphicsCardList.Add(new GraphicsCard("AMD Radeon RX 470", 4));
        GraphicsCardList.Add(new GraphicsCard("AMD Radeon RX 460", 4));
        GraphicsCardList.Add(new GraphicsCard("AMD Radeon R9 390 Series", 4));
        GraphicsCardList.Add(new GraphicsCard("AMD Radeon R9 380 Series", 4));
        GraphicsCardList.Add(new GraphicsCard("AMD Radeon R9 200 Series", 1));
        GraphicsCardList.Add(new GraphicsCard("AMD Radeon R7 Graphics", 1));
        GraphicsCardList.Add(new GraphicsCard("AMD Radeon R7 300 Series", 4));
        GraphicsCardList.Add(new GraphicsCard("AMD Radeon R5 M330", 1));
        GraphicsCardList.Add(new GraphicsCard("AMD Radeon R5 Graphics", 1));
        GraphicsCardList.Add(new GraphicsCard("AMD Radeon R4 Graphics", 1));
        GraphicsCardList.Add(new GraphicsCard("AMD Radeon HD 8800 Series", 4));
        GraphicsCardList.Add(new GraphicsCard("AMD Radeon HD 8500 Series", 4));
        GraphicsCardList.Add(new GraphicsCard("AMD Radeon HD 8470D", 1));
        GraphicsCardList.Add(new GraphicsCard("AMD Radeon HD 7900 Series", 1));
        GraphicsCardList.Add(new GraphicsCard("AMD Radeon HD 7800 Series", 1));
        GraphicsCardList.Add(new GraphicsCard("AMD Radeon HD 7700 Series", 1));
        GraphicsCardList.Add(new GraphicsCard("AMD Radeon(TM) RX Vega 10 Graphics", 1));
    }

    /// <summary>
    /// Table entries take precedence over the memory check, so a listed device keeps its table
    /// level however much memory it reports; for example, an entry with level 1 stays 1 even on a
    /// device reporting 4096 MB.
    /// </summary>
    public static int GetLevel()
    {
        string deviceName = SystemInfo.graphicsDeviceName;
        // FirstOrDefault yields null when no entry matches, which is the case the check below
        // handles.
        var card = GraphicsCardList.FirstOrDefault(c => c.Name == deviceName);

        if (card != null)
        {
            return card.Level;
        }
        // graphicsMemorySize is in megabytes. For an unlisted device, 3072 gives 4, exactly 2000
        // gives 4, and 1999 or 1024 fall through to 1.
        if (SystemInfo.graphicsMemorySize >= 2000)
        {
            return 4;
        }
        return 1;
    }
}
