namespace Zentabex
{
    public class Trap : FieldThing
    {
        public float delay;
    }
}
