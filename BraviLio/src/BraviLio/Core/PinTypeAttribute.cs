/*
 * Defines an attribute that tags a class or property with a fixed PinType value.
 */
namespace BraviLio.Core
{
    [AttributeUsage( AttributeTargets.Class | AttributeTargets.Property )]
    public sealed class PinTypeAttribute : Attribute
    {
        public PinTypeAttribute( PinType type )
        {
            this.PinType = type;
        }
        public PinType PinType { get; }
    }



}
