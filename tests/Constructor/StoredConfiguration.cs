/*
 * Builds the DB-side inputs that the tests hand to the TELTERA loader: an MVO entry and a Configs
 * tree of nested set and record nodes. Sets are RefSet nodes and records are Record nodes, each
 * with a fresh GUID. They nest as Configs record, WiFiList set, WiFiList record, Wifi set, so
 * Networks can walk back down by taking the first record under each set.
 */
using System;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;

namespace Security.Tests.Constructor
{
    /// <summary>
    /// What the DB hands the constructor for a TELTERA configuration: the Configs record, its WiFiList record and
    /// the given Wi-Fi networks (SSID, encryption), as a DBNode tree.
    /// </summary>
    internal static class StoredConfiguration
    {
        internal static MVOEntry Mvo(string model, params string[] options)
        {
            // Every MVO built here is TELTERA at R02.00.00. Each option string serves as both the
            // option ID and the option tag.
            var mvo = new MVOEntry { Productfamily = ProductFamily.TELTERA, ModelNumber = model, Version = new BLVersion("R02.00.00") };
            // With no options given, Options is not assigned here, so such an MVO carries no
            // option list from this method.
            if (options.Length > 0)
            {
                mvo.Options = new System.Collections.Generic.List<HOption>();
                foreach (string option in options)
                {
                    mvo.Options.Add(new HOption { OptionID = option, OptionTag = option });
                }
            }

            return mvo;
        }

        internal static Configuration WithNetworks(params string[][] networks)
        {
            var configs = new DBNode("Configs");
            DBNode wiFiList = AddSet(AddRecord(configs, "Configs"), "WiFiList");
            DBNode wifi = AddSet(AddRecord(wiFiList, "WiFiList"), "Wifi");
            foreach (string[] network in networks)
            {
                DBNode record = AddRecord(wifi, "Wifi");
                // Index 0 of each pair is the SSID and index 1 the encryption choice. Extra
                // entries are ignored, and a pair shorter than two throws
                // IndexOutOfRangeException.
                record.AddChild(new DBField { Name = "TELTERAWiFiSSID", Value = network[0] });
                record.AddChild(new DBField { Name = "TELTERAWiFiEncryption", Value = network[1] });
            }

            return new Configuration { DBNode = configs };
        }

        /// <summary>
        /// The stored set of the networks (Wifi) of the configuration.
        /// </summary>
        internal static DBNode Networks(Configuration config)
        {
            // Follows the shape that WithNetworks builds: the Configs record, its WiFiList set and
            // that set's first record, then the Wifi set.
            return config.DBNode.ChildNodesList[0].GetChild("WiFiList").ChildNodesList[0].GetChild("Wifi");
        }

        private static DBNode AddRecord(DBNode set, string setName)
        {
            var record = new Record { Name = setName, UUID = Guid.NewGuid().ToString() };
            set.AddChild(record);
            return record;
        }

        private static DBNode AddSet(DBNode record, string setName)
        {
            var set = new RefSet { Name = setName };
            record.AddChild(set);
            return set;
        }
    }
}
