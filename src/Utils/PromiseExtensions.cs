using RSG;

namespace PirateKings.Utils
{
    public static class PromiseExtensions
    {
        /// <summary>
        /// A promise not yet made is not pending either.
        /// </summary>
        public static bool IsPending(this Promise promise)
        {
            return promise != null && promise.CurState == PromiseState.Pending;
        }
    }
}
