/*
 * Declares a class with no fields and only an empty constructor.
 */
namespace Dalnoro.Module
{
    public class HomeworldSelectHeroInfo 
    {
        public HomeworldSelectHeroInfo()
        {
        }
    }
}
