using System.Collections.Generic;
using System.IO;
using System.Xml;
using TELRELIN.GameData;
using Xunit;

// The tables are process-wide statics and share one current row, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TELRELIN.Tests
{
    /// <summary>
    /// Loads small inline tables through LoadDataFromXML1; names not given read as missing files.
    /// </summary>
    static class TestData
    {
        public static void Load(Dictionary<string, string> files)
        {
            _GAMEDATA_.LoadDataFromXML1(name =>
                files.TryGetValue(name, out string xml) ? new XmlTextReader(new StringReader(xml)) : null);
        }

        public const string Strings =
            "<string><row id='3001' text='#%'/><row id='401' text='hello'/></string>";
    }
}
