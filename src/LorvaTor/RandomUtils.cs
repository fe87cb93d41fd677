namespace LorvaTor
{
    public static class RandomUtils
    {
        // A uniform value in [0, 1), to compare with a chance
        public static float Value(this System.Random random)
        {
            return (float)random.NextDouble();
        }
    }
}
