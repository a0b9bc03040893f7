namespace Zentabex
{
    public class Sign : FieldThing
    {
        public string title;
        public string message;

        public void Notice(string title, string message)
        {
            throw new System.NotImplementedException();
        }
    }
}
