/*
 * Five signals that carry no data; GameBootstrap makes one of each, giving four to MiniGameManager
 * and the claim signal to MiniGameFxManager.
 */
using strange.extensions.signal.impl;

namespace PirateKings.Framework.Signals.MiniGames
{
    public class StartMiniGamePickUntilFailSignal : Signal
    {
    }

    public class EndMiniGamePickUntilFailSignal : Signal
    {
    }

    public class StartTeaseMiniGamePickUntilFailSignal : Signal
    {
    }

    public class EndTeaseMiniGamePickUntilFailSignal : Signal
    {
    }

    public class ClaimMiniGamePickUntilFailSignal : Signal
    {
    }
}
