/*
 * Holds a session Id; CreateSession returns a new Session with Id unset.
 */
namespace Components.Analitycs
{
    public class Session
    {
        public string Id { get; set; }

        public static Session CreateSession()
        {
            return new Session();
        }
    }
}
