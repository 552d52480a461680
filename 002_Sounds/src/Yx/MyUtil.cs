namespace Yx
{
    public static class MyUtil
    {
        /// <summary>
        /// The ship's number: its index in MainButton.ship_names plus one.
        /// </summary>
        public static int getNum(string modelID)
        {
            return System.Array.IndexOf(MainButton.ship_names, modelID) + 1;
        }
    }
}
