/*
 * Turns a table of rows, each holding a theme, an unlock level and comma-separated file names,
 * into themes that each hold their books. A single instance, created on first use, answers lookups
 * by level. Update has to run first; until then the list is empty and every lookup fails. The
 * unlock check records the level ID itself in the user's pictureBookUnlockList and then saves the
 * user.
 */
using System.Collections.Generic;
using calmefen;
using Alsanor.Foundation.Json;
using Alsanor.Hex4;

/// <summary>
/// Picture books grouped by theme. Each book is unlocked by clearing one level and consists of
/// the listed spine prefabs under ItemConstants.PICTURE_BOOK_PATH.
/// </summary>
public class PictureBookConfig
{
    public class PictureBookSubInfo
    {
        /// <summary>
        /// Lookups and pictureBookUnlockList both go by this value; when two books share a level,
        /// only the first in table order is found.
        /// </summary>
        public int unlockLevelID;
        public List<string> fileNames = new List<string>();
    }

    public class PictureBookInfo
    {
        public int themeID;
        public List<PictureBookSubInfo> books = new List<PictureBookSubInfo>();
    }

    private List<PictureBookInfo> _pictureBookInfos = new List<PictureBookInfo>();
    static private PictureBookConfig _instance = null;

    public PictureBookConfig()
    {
    }

    /// <summary>
    /// Themes in the order they first appear in the table.
    /// </summary>
    public static List<PictureBookInfo> GetAllPictureBookInfo()
    {
        // Returns the live list, so a caller that changes it changes the config.
        return GetInstance()._pictureBookInfos;
    }

    public static PictureBookSubInfo GetPictureBookByLevelID(int levelID)
    {
        foreach (var info in GetInstance()._pictureBookInfos)
        {
            foreach (var book in info.books)
            {
                if (book.unlockLevelID == levelID)
                {
                    return book;
                }
            }
        }
        // Also reached for every level while Update has not yet run.
        Log.Error("PictureBookConfig GetPictureBookByLevelID error: not find picture book by level id=" + levelID);
        return null;
    }

    /// <summary>
    /// Adds the book of this level to the user's unlocked books the first time the level is won.
    /// Levels without a book are ignored.
    /// </summary>
    public static void CheckFirstUnlockPictureBookByLevelID(int levelID)
    {
        IUser user = ModelInstance.Instance.user;
        // Because the level ID is what marks a book as unlocked, a repeat win returns here without
        // scanning or saving.
        if (user.pictureBookUnlockList.Contains(levelID))
        {
            return;
        }
        foreach (var info in GetInstance()._pictureBookInfos)
        {
            foreach (var book in info.books)
            {
                if (book.unlockLevelID == levelID)
                {
                    user.pictureBookUnlockList.Add(levelID);
                    // Saves only when a book was actually added.
                    ModelInstance.Instance.saveUser.Dispatch(false);
                    return;
                }
            }
        }
    }

    public void Update(JSONNode node)
    {
        // A repeated Update replaces all the themes instead of appending to them.
        _pictureBookInfos.Clear();
        var themes = new Dictionary<int, PictureBookInfo>();
        JSONArray contents = node.GetCollection("content");
        foreach (JSONNode row in contents)
        {
            // A missing theme_id or unlock_level reads as 0, so rows lacking them all join theme 0
            // or unlock at level 0.
            int themeID = row.GetInt("theme_id", 0);
            PictureBookInfo info = null;
            // Themes keep the order of their first row: rows with themes 2, 1, 2 give [2, 1], with
            // theme 2 holding two books.
            if (!themes.TryGetValue(themeID, out info))
            {
                info = new PictureBookInfo();
                info.themeID = themeID;
                themes.Add(themeID, info);
                _pictureBookInfos.Add(info);
            }
            var book = new PictureBookSubInfo();
            book.unlockLevelID = row.GetInt("unlock_level", 0);
            // "a, b,,c " gives a, b and c, since empty pieces are dropped and surrounding spaces
            // are trimmed; an empty file_names gives no files at all.
            foreach (string fileName in row.GetString("file_names", string.Empty).Split(','))
            {
                if (!string.IsNullOrEmpty(fileName.Trim()))
                {
                    book.fileNames.Add(fileName.Trim());
                }
            }
            info.books.Add(book);
        }
    }

    static public PictureBookConfig GetInstance()
    {
        if (_instance == null)
        {
            _instance = new PictureBookConfig();
        }
        return _instance;
    }
}
