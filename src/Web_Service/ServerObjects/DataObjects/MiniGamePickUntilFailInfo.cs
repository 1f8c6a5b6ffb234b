using System.Collections.Generic;

namespace Web_Service.ServerObjects.DataObjects
{
    /// <summary>
    /// The server's bonus round: the cash of each pick before the bomb.
    /// </summary>
    public class MiniGamePickUntilFailInfo
    {
        public List<long> Rewards { get; set; }
    }

    public class MiniGamePickUntilFailServerData
    {
        public MiniGamePickUntilFailInfo MgpufInfo { get; set; }
    }
}
