/*
 * Declares two generic classes whose only members are empty parameterless constructors.
 */
using Microsoft.Xna.Framework;

namespace QualeTor
{
    class Connector<T>
    {
        public Connector()
        {

        }
    }

    class ConnectorLink<T, R>
    {
        public ConnectorLink()
        {

        }
    }
}
