namespace Zentabex
{
    public class Door : FieldThing
    {
        public bool isOpen;

        public void Interaction()
        {
            throw new System.NotImplementedException();
        }

        public void TakeDamage(int damage, Direction _direction, bool isKnockBack, string from)
        {
            throw new System.NotImplementedException();
        }
    }
}
