namespace Zentabex
{
    public class Rock : FieldThing
    {
        public int health;
        public string contents;

        public void TakeDamage(int damage, Direction _direction, bool isKnockBack, string from)
        {
            throw new System.NotImplementedException();
        }
    }
}
