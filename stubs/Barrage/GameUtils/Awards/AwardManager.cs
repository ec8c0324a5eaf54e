// Stand-in for the Barrage engine: Barrage.GameUtils.Awards.AwardManager and Award, the game's awards
// (real: definitions read from Content/Awards.xml; per signed-in profile: unlocked once, progress counted
// up to the definition's target and unlocked there, a pop-up through AwardsScene, saved to and read
// back from the storage container, one file per profile).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;
using Barrage.Global;
using Barrage.Language;
using Barrage.GameUtils.Storage;

namespace Barrage.GameUtils.Awards
{
    /// <summary>One award's definition: its key, the language keys of its name and description, and the
    /// count that unlocks it (0: unlocked directly, not counted).</summary>
    public class Award
    {
        public string Key { get; private set; }
        public string NameKey { get; private set; }
        public string DescriptionKey { get; private set; }
        public long Target { get; private set; }

        public string Name { get { return LanguageManager.Texts[NameKey]; } }
        public string Description { get { return LanguageManager.Texts[DescriptionKey]; } }
        public bool Counted { get { return Target > 0; } }

        public Award(string key, string nameKey, string descriptionKey, long target)
        {
            Key = key;
            NameKey = nameKey;
            DescriptionKey = descriptionKey;
            Target = target;
        }
    }

    public class AwardManager
    {
        /// <summary>The definitions, under the content folder.</summary>
        public const string DefinitionsFile = "Awards.xml";

        /// <summary>One profile's awards: unlocked keys and counts.</summary>
        class ProfileAwards
        {
            public readonly HashSet<string> Unlocked = new HashSet<string>();
            public readonly Dictionary<string, long> Progress = new Dictionary<string, long>();
            public bool Dirty;
        }

        static readonly AwardManager instance = new AwardManager();
        public static AwardManager Instance { get { return instance; } }

        readonly List<Award> awards = new List<Award>();
        readonly Dictionary<string, Award> byKey = new Dictionary<string, Award>();
        readonly Dictionary<string, ProfileAwards> profiles = new Dictionary<string, ProfileAwards>();
        bool loaded;

        AwardManager() { }

        /// <summary>Every award, in the order of the definitions file.</summary>
        public List<Award> Awards { get { EnsureLoaded(); return awards; } }

        /// <summary>The first call reads the definitions and each profile's saved awards; every call
        /// lets the pop-ups run their time.</summary>
        public void Update()
        {
            EnsureLoaded();
            AwardsScene.Instance.Expire();
        }

        /// <summary>Unlocks the award for the profile signed in on the controller (once; a pop-up shows it).</summary>
        public void UnlockAward(PlayerIndex player, string key)
        {
            ProfileAwards p;
            Award award;
            string gamertag;
            if (!Find(player, key, out gamertag, out p, out award)) return;
            if (p.Unlocked.Contains(key)) return;
            p.Unlocked.Add(key);
            if (award.Counted) p.Progress[key] = award.Target;
            p.Dirty = true;
            AwardsScene.Instance.Show(gamertag, award);
            Save(gamertag, p);
        }

        /// <summary>Counts towards the award for the profile signed in on the controller; unlocks it at its target.</summary>
        public void IncAwardProgress(PlayerIndex player, string key, long amount = 1)
        {
            ProfileAwards p;
            Award award;
            string gamertag;
            if (amount <= 0 || !Find(player, key, out gamertag, out p, out award)) return;
            if (p.Unlocked.Contains(key)) return;
            if (!award.Counted)
            {
                UnlockAward(player, key);
                return;
            }
            long progress;
            p.Progress.TryGetValue(key, out progress);
            progress = Math.Min(award.Target, progress + amount);
            p.Progress[key] = progress;
            p.Dirty = true;
            if (progress >= award.Target) UnlockAward(player, key);
        }

        /// <summary>True when the profile on the controller has the award.</summary>
        public bool IsUnlocked(PlayerIndex player, string key)
        {
            ProfileAwards p = ProfileOf(Player.Player.GetPlayerName(player));
            return p != null && p.Unlocked.Contains(key);
        }

        /// <summary>The count towards the award of the profile on the controller.</summary>
        public long GetProgress(PlayerIndex player, string key)
        {
            ProfileAwards p = ProfileOf(Player.Player.GetPlayerName(player));
            long progress;
            return p != null && p.Progress.TryGetValue(key, out progress) ? progress : 0;
        }

        /// <summary>Writes every profile's awards that changed to the storage container.</summary>
        public void Save()
        {
            EnsureLoaded();
            foreach (var kv in profiles)
                if (kv.Value.Dirty) Save(kv.Key, kv.Value);
        }

        #region Loading and saving

        void EnsureLoaded()
        {
            if (loaded) return;
            loaded = true;
            LoadDefinitions();
            foreach (SignedInGamer gamer in Gamer.SignedInGamers) ProfileOf(gamer.Gamertag);
        }

        void LoadDefinitions()
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Content", DefinitionsFile);
            if (!File.Exists(file))
            {
                Console.Error.WriteLine("(no award definitions: " + file + ")");
                return;
            }
            // <awards><award key="..." name="NAME_KEY" description="DESCRIPTION_KEY" target="100"/>...</awards>
            XmlDocument xd = new XmlDocument();
            xd.Load(file);
            foreach (XmlNode xn in xd.DocumentElement.ChildNodes)
            {
                if (xn.NodeType != XmlNodeType.Element || xn.Name != "award") continue;
                string key = XmlHelper.GetXMLAttribute(xn, "key", null);
                if (string.IsNullOrEmpty(key) || byKey.ContainsKey(key)) continue;
                long target;
                long.TryParse(XmlHelper.GetXMLAttribute(xn, "target", "0"), NumberStyles.Integer, CultureInfo.InvariantCulture, out target);
                Award a = new Award(key, XmlHelper.GetXMLAttribute(xn, "name", key), XmlHelper.GetXMLAttribute(xn, "description", key), target);
                awards.Add(a);
                byKey[key] = a;
            }
        }

        bool Find(PlayerIndex player, string key, out string gamertag, out ProfileAwards p, out Award award)
        {
            EnsureLoaded();
            gamertag = Player.Player.GetPlayerName(player);
            p = ProfileOf(gamertag);
            if (!byKey.TryGetValue(key ?? "", out award))
            {
                Console.Error.WriteLine("(unknown award: " + key + ")");
                return false;
            }
            return p != null;
        }

        /// <summary>The profile's awards, read from the container the first time; null for no profile.</summary>
        ProfileAwards ProfileOf(string gamertag)
        {
            if (gamertag == null) return null;
            EnsureLoaded();
            ProfileAwards p;
            if (profiles.TryGetValue(gamertag, out p)) return p;
            p = new ProfileAwards();
            profiles[gamertag] = p;
            StorageManager.Instance.Exec(LoadProfile, new KeyValuePair<string, ProfileAwards>(gamertag, p), StorageManager.IOType.CRITICAL);
            return p;
        }

        /// <summary>The profile's file in the container: Awards_&lt;gamertag&gt;.xml.</summary>
        static string FileOf(StorageContainer container, string gamertag)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in gamertag) sb.Append(char.IsLetterOrDigit(c) || c == '_' || c == '-' ? c : '_');
            return Path.Combine(container.Path, "Awards_" + sb + ".xml");
        }

        void LoadProfile(StorageContainer container, object parameters)
        {
            if (container == null) return;
            var kv = (KeyValuePair<string, ProfileAwards>)parameters;
            string file = FileOf(container, kv.Key);
            if (!File.Exists(file)) return;
            try
            {
                // <awards gamer="Player1"><award key="..." unlocked="true" progress="12"/>...</awards>
                XmlDocument xd = new XmlDocument();
                xd.Load(file);
                foreach (XmlNode xn in xd.DocumentElement.ChildNodes)
                {
                    if (xn.NodeType != XmlNodeType.Element || xn.Name != "award") continue;
                    string key = XmlHelper.GetXMLAttribute(xn, "key", null);
                    Award award;
                    if (key == null || !byKey.TryGetValue(key, out award)) continue;
                    if (XmlHelper.ParseXMLBoolAttribute(xn, "unlocked", false)) kv.Value.Unlocked.Add(key);
                    long progress;
                    if (long.TryParse(XmlHelper.GetXMLAttribute(xn, "progress", "0"), NumberStyles.Integer,
                        CultureInfo.InvariantCulture, out progress) && progress > 0)
                        kv.Value.Progress[key] = award.Counted ? Math.Min(progress, award.Target) : progress;
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("(awards of " + kv.Key + " not read: " + e.Message + ")");
            }
        }

        void Save(string gamertag, ProfileAwards p)
        {
            StorageManager.Instance.Post(SaveProfile, new KeyValuePair<string, ProfileAwards>(gamertag, p),
                StorageManager.IOType.NORMAL, StorageManager.IOPriority.LOW);
        }

        void SaveProfile(StorageContainer container, object parameters)
        {
            if (container == null) return;
            var kv = (KeyValuePair<string, ProfileAwards>)parameters;
            XmlDocument xd = new XmlDocument();
            XmlNode root = xd.CreateElement("awards");
            xd.AppendChild(root);
            XmlHelper.SetXMLAttribute(root, "gamer", kv.Key, xd);
            foreach (Award a in awards)
            {
                long progress;
                kv.Value.Progress.TryGetValue(a.Key, out progress);
                bool unlocked = kv.Value.Unlocked.Contains(a.Key);
                if (!unlocked && progress == 0) continue;
                XmlNode xn = xd.CreateElement("award");
                XmlHelper.SetXMLAttribute(xn, "key", a.Key, xd);
                XmlHelper.SetXMLAttribute(xn, "unlocked", XmlHelper.GetBoolValue(unlocked), xd);
                XmlHelper.SetXMLAttribute(xn, "progress", progress.ToString(CultureInfo.InvariantCulture), xd);
                root.AppendChild(xn);
            }
            try
            {
                xd.Save(FileOf(container, kv.Key));
                kv.Value.Dirty = false;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("(awards of " + kv.Key + " not saved: " + e.Message + ")");
            }
        }

        #endregion
    }
}
