/*
 * A request that sends clipboard data to be set, as one ClipboardData value passed to the
 * constructor; the nested serializer registers that value by name under key 0.
 */
using Dratanor.Communication;
using Dratanor.Oak.Communication.DataContracts;
using Dratanor.Serialization.Composites;


namespace Dratanor.Oak.Communication.ComPackages
{
    public class SetClipboardDataRequest : ICommunicationRequest
    {
        /// <summary>
        /// The argument is stored as given, with no null check, so ClipboardData may be null.
        /// </summary>
        public SetClipboardDataRequest(ClipboardData clipboardData){
            ClipboardData= clipboardData;
        }
        public ClipboardData ClipboardData { get; }



        public sealed class Serializer : CompositeSerializer<SetClipboardDataRequest>
        {
            protected override void Configure()
            {
                SkipConstructor = true;
                this.RegisterMember<ClipboardData>(0x00,"ClipboardData");
            }
        }
    }
}
