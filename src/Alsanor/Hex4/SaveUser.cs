/*
 * Saves the user: the disk write runs on a background task through Loom, a consistency check of
 * the score and star lists is logged, the bucket write follows unless localOnly is set, and the
 * music flag goes to DataSave.
 */
using calmefen.Base;

namespace Alsanor.Hex4
{
    public class SaveUser : strange.extensions.command.impl.Command
    {
        [Inject]
        public bool localOnly { get; set; }

        [Inject]
        public IUser user { get; set; }

        [Inject]
        public IUserDataService userDataService { get; set; }

        [Inject]
        public RefreshUserSignal refreshUserData { get; set; }

        [Inject]
        public Pitaya.Services.IPitayaService pitayaService { get; set; }

        public override void Execute()
        {
            // The write is not awaited, so the rest of Execute runs while it may still be in
            // progress.
            Loom.RunAsync(() =>
            {
                userDataService.WriteToDisk(user.ExportLocal());
            });

            try
            {
                // Only logs and never stops the save: any list shorter than its last recorded
                // count, or a score list whose length differs from its star list, triggers the
                // error; a throw during the check logs the message without counts.
                if (user.levelStars.Count < user.lastStarCount || user.levelScores.Count < user.lastScoreCount
                    || user.eventLevelStars.Count < user.lastEventStarCount || user.eventLevelScores.Count < user.lastEventScoreCount
                    || user.levelScores.Count != user.levelStars.Count || user.eventLevelScores.Count != user.eventLevelStars.Count)
                {
                    Log.Error("SaveUser  last data is greater than new data " + 
                        user.levelScores.Count + " " + user.lastScoreCount + " " +
                        user.levelStars.Count + " " + user.lastStarCount + " " + 
                        user.eventLevelScores.Count + " " + user.lastEventScoreCount + " " +
                        user.eventLevelStars.Count + " " + user.lastEventStarCount, string.Empty);
                }
            }
            catch (System.Exception)
            {
                Log.Error("SaveUser  last data is greater than new data ", string.Empty);
            }

            if (!localOnly)
            {
                pitayaService.WriteToBucket();
            }

            DataSave.Write("is_bgm_on",user.isBgmOn);
        }
    }
}
