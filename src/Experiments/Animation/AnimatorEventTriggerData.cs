using System;

namespace Experiments.PirateKings.Animation
{
    /// <summary>
    /// The actions to run when the named animator state is entered or exited; either may be null.
    /// </summary>
    public class AnimatorEventTriggerData
    {
        public AnimatorEventTriggerData(string stateName, Action enterTriggerAction, Action exitTriggerAction)
        {
            StateName = stateName;
            EnterTriggerAction = enterTriggerAction;
            ExitTriggerAction = exitTriggerAction;
        }

        public string StateName { get; private set; }
        public Action EnterTriggerAction { get; private set; }
        public Action ExitTriggerAction { get; private set; }
    }
}
