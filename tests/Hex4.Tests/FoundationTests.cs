/*
 * Checks that configuration JSON loads into the game's models and that saved data survives a write
 * and a read. Two tests parse JSON text directly: a custom-level table, and each shipped level of
 * normal_level_1 passed through Read and Write. The other two boot the game through GameSession
 * and inspect ModelInstance after the title screen, including a currency change saved to disk and
 * loaded into a fresh User.
 */
using System.Collections.Generic;
using System.IO;
using Alsanor.Foundation.Json;
using Alsanor.Hex4;
using calmefen;
using Hex4Example;
using LitJson;
using UnityEngine;
using Xunit;

namespace Hex4.Tests
{
    public class FoundationTests
    {
        [Fact]
        public void ConfigReadsItsJsonText()
        {
            CustomLevelDic levels = new CustomLevelDic();
            // Both entries share numid 3, so the table keeps one item and the later entry wins
            // (energy 1, coin_award 45). The first entry's background string carries escaped
            // quotes and a unicode escape for the parser to handle.
            levels.Update(JSON.Deserialize("{\"content\":[{\"numid\":3,\"energy\":2,\"coin_award\":40,\"background\":\"bg \\\"x\\\"\\u0021\"},{\"numid\":3,\"energy\":1,\"coin_award\":45}]}"));

            Assert.Single(levels.customLevels);
            Assert.Equal(1, levels.GetItemByLevel(3).energy);
            Assert.Equal(45, levels.GetItemByLevel(3).coin_award);
            Assert.Null(levels.GetItemByLevel(4));
        }

        [Fact]
        public void ShippedLevelsSurviveWriteAndReadUnchanged()
        {
            // When resourcesPath is still null because nothing has set the game up, SetupPaths
            // runs GameSession.Setup to fill it.
            string unit = File.ReadAllText(Path.Combine(Engine.resourcesPath ?? SetupPaths(), "Configuration", "normal_level_1.json"));
            JSONObject content = JSON.Deserialize(unit).GetDictionary("content");
            Assert.NotEmpty(content.Keys);
            foreach (string key in content.Keys)
            {
                // Each level must come back as exactly the text JSON.Serialize produces, so any
                // field Level drops, renames or reorders fails here.
                Assert.Equal(JSON.Serialize(content[key]), Write(Read(content[key])));
            }
        }

        [Fact]
        public void ShippedConfigurationFillsTheModels()
        {
            GameSession.Boot();
            ModelInstance models = ModelInstance.Instance;

            // The placeholder level 0 and the seven main levels of normal_level_1.
            Assert.Equal(8, new List<ILevel>(models.levelListService.levels).FindAll(l => l.levelNum < LevelType.TREASURE_BASE_LEVEL).Count);
            Assert.Equal("level_3", models.levelListService.GetLevelData(3).name);
            Assert.NotNull(models.levelListService.GetLevelData(LevelType.EVENT_BASE_LEVEL + 1));
            Assert.Equal(5, models.settings.maxEnergy);
            Assert.Equal(25, models.customLevelDic.GetItemByLevel(1).coin_award);
            Assert.Equal(5, models.user.energy);
        }

        [Fact]
        public void CurrencyChangeSurvivesSaveAndLoad()
        {
            GameSession.Boot();
            IUser user = ModelInstance.Instance.user;
            int before = user.currency;
            // Adding 30 and then taking 10 leaves a net change of +20, which the loaded copy must
            // show.
            user.HandleCurrency(30, true);
            user.HandleCurrency(-10);
            ModelInstance.Instance.saveUser.Dispatch(true);
            // The save finishes only after frames run, so the file is read after this wait.
            Host.Wait(0.2f);

            User loaded = new User();
            loaded.UpdateLocal(GameObject.FindGameObjectWithTag("Services").GetComponent<UserDataService>().LoadFromDisk());

            Assert.Equal(before + 20, loaded.currency);
            Assert.Equal(user.currencyBuy, loaded.currencyBuy);
            Assert.Equal(user.energy, loaded.energy);
        }

        static string SetupPaths()
        {
            GameSession.Setup();
            return Engine.resourcesPath;
        }

        static Level Read(JSONNode node)
        {
            // Fresh Settings, GameConfig and Colors keep the result dependent only on the node.
            Level level = new Level(new Settings(), new GameConfig(), new Colors());
            level.Update(node);
            return level;
        }

        static string Write(Level level)
        {
            return JsonMapper.ToJson(level.Serialize());
        }
    }
}
