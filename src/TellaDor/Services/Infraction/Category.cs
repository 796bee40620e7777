/*
 * Separates tracked events into infractions and praxis for counting.
 */
namespace TellaDor.Services.Infraction
{
    public enum Category
    {
        Infraction, 
        Praxis
    }
}
