using System.Collections.Generic;
using UnityEngine;

namespace PirateKings.Framework.ScriptableObjectTypes
{
    /// <summary>
    /// Rewards to try the bonus round with, without the server.
    /// </summary>
    public class MiniGamePickUntilFailMockData : ScriptableObject
    {
        [SerializeField] private List<long> _rewards = new List<long>();

        public List<long> Rewards
        {
            get { return _rewards; }
        }
    }
}
