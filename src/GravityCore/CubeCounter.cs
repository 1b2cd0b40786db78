/*
 * Tracks a count against a maximum: Increment adds one or a given amount, Reset sets zero, and
 * IsFull reports once the count reaches max.
 */
namespace GravityCore
{
    public class CubeCounter
    {
        public int counter;
        public int max;

        public CubeCounter()
        {

        }

        public bool IsFull()
        {
            return (counter >= max);
        }

        public void Reset()
        {
            counter = 0;
        }

        public void Increment()
        {
            counter++;
        }

        public void Increment(int additional)
        {
            counter += additional;
        }
    }
}
