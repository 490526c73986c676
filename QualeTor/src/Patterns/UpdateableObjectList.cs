/*
 * Declares an empty class whose constructor does nothing.
 */
namespace QualeTor.Patterns
{
    class UpdateableObjectList
    {
        public UpdateableObjectList()
        {
        }
    }
}
