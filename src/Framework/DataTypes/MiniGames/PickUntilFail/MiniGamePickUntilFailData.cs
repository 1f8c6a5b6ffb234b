using System.Collections.Generic;
using PirateKings.Framework.ScriptableObjectTypes;
using Web_Service.ServerObjects.DataObjects;

namespace PirateKings.Framework.DataTypes.MiniGames.PickUntilFail
{
    /// <summary>
    /// The round being played: the cash of each pick before the bomb, from the server or from
    /// the mock data.
    /// </summary>
    public class MiniGamePickUntilFailData
    {
        public MiniGamePickUntilFailData(MiniGamePickUntilFailInfo info)
        {
            Rewards = info.Rewards;
        }

        public MiniGamePickUntilFailData(MiniGamePickUntilFailMockData mockData)
        {
            Rewards = mockData.Rewards;
        }

        public List<long> Rewards { get; private set; }
    }
}
