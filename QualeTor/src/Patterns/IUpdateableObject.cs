/*
 * Contract for objects with an Update step and a deletion flag.
 */
namespace QualeTor.Patterns
{
    interface IUpdateableObject
    {
        bool IsToBeDeleted
        {
            get;
        }

        void Update();
    }
}
