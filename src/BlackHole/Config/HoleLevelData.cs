/*
 * Plain field holder with three integers and no behaviour.
 */
namespace BlackHole.Config
{
    public class HoleLevelData
    {
        public int MaxScore;
        public int Level;
        public int Radius;
    }
}
