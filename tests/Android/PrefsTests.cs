/*
 * Checks that every kind of saved pref outlives a restart: settings, the account, a permission map
 * and named objects. The test points the data folder at a fresh temporary one and saves
 * everything, deleting one named entry. Restart then copies PlayerPrefs.json into a second fresh
 * folder and switches to it, so each load must come from that file. Last, an unreadable entry is
 * expected to fall back to defaults.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

namespace Tests.Android
{
    [Collection("Core")]
    public class PrefsTests
    {
        public class Note
        {
            public int count;
            public string text;
        }

        // A new start reads PlayerPrefs afresh from the file the last run left.
        static void Restart()
        {
            var dir = Path.Combine(Path.GetTempPath(), "prefs-" + Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            File.Copy(Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"), Path.Combine(dir, "PlayerPrefs.json"));
            Application.persistentDataPath = dir;
        }

        [Fact]
        public void PrefsSurviveANewStart()
        {
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "prefs-" + Path.GetRandomFileName());
            PrefsManager.setting.musicVolumn = 33;
            PrefsManager.setting.Save();
            new AccountPrefs { type = 1, openId = "wxabc", loginTime = 5 }.Save();
            var permissions = new Dictionary<string, int> { { "android.permission.CAMERA", PermissionWrapper.Denied } };
            // Update is expected to report true here, as the CAMERA entry is new to the stored
            // map.
            Assert.True(PrefsManager.permission.Update(permissions));
            PrefsManager.permission.Save();
            PrefsManager.Save("Note", new Note { count = 7, text = "seven" });
            PrefsManager.Save("Gone", new Note { count = 1 });
            PrefsManager.Delete("Gone");

            Restart();
            Assert.Equal(33, IPrefs<SettingPrefs>.Load().musicVolumn);
            // The account id is expected to be the type followed by the openId: type 1 and "wxabc"
            // give "1wxabc".
            Assert.Equal("1wxabc", IPrefs<AccountPrefs>.Load().GetAccountId());
            Assert.Equal(PermissionWrapper.Denied, IPrefs<PermissionPrefs>.Load().GetPermission("android.permission.CAMERA", PermissionWrapper.ShouldAsk));
            // The key is looked up in lower case though it was saved as "Note", so the lookup is
            // expected to ignore case.
            var note = (Note)PrefsManager.Load("note", typeof(Note));
            Assert.Equal(7, note.count);
            Assert.Equal("seven", note.text);
            Assert.Null(PrefsManager.Load("Gone", typeof(Note)));

            // An unreadable pref falls back to a fresh default.
            PlayerPrefs.SetString("settingprefs", "oops");
            Assert.Equal(new SettingPrefs().musicVolumn, IPrefs<SettingPrefs>.Load().musicVolumn);
        }
    }
}
