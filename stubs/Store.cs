// Stand-in for the app store's billing (no store here): every purchase is answered unpaid, unless a test sets AnswerPaid.
using System;

namespace UnityEngine.Purchasing
{
    public static class Store
    {
        /// <summary>Only a test sets this; reset to false on Engine.Reset.</summary>
        public static bool AnswerPaid;

        static Store()
        {
            Engine.Resetting += () => AnswerPaid = false;
        }

        public static void Purchase(string productId, Action<string, bool> onDone)
        {
            bool paid = AnswerPaid;
            Engine.Report(string.Format("[store] purchase {0}: {1}", productId, paid ? "paid" : "unpaid"));
            if (onDone != null)
                onDone(productId, paid);
        }
    }
}
