namespace Zentabex
{
    public class NPC : FieldThing
    {
        public bool isInteracted;

        public void FaceToPlayer(Direction playerDirection)
        {
            throw new System.NotImplementedException();
        }

        public void Interaction()
        {
            throw new System.NotImplementedException();
        }
    }
}
