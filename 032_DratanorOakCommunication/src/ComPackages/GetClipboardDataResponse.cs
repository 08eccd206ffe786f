/*
 * A response that returns clipboard data as one ClipboardData value, set once by the constructor;
 * the nested serializer registers that value by name under key 0.
 */
using Dratanor.Communication;
using Dratanor.Oak.Communication.DataContracts;
using Dratanor.Serialization.Composites;


namespace Dratanor.Oak.Communication.ComPackages
{
    public class GetClipboardDataResponse : ICommunicationResponse
    {
        /// <summary>
        /// The argument is stored as given, with no null check, so ClipboardData may be null.
        /// </summary>
        public GetClipboardDataResponse(ClipboardData clipboardData){
            ClipboardData= clipboardData;
        }
        public ClipboardData ClipboardData { get; }



        public sealed class Serializer : CompositeSerializer<GetClipboardDataResponse>
        {
            protected override void Configure()
            {
                SkipConstructor = true;
                this.RegisterMember<ClipboardData>(0x00,"ClipboardData");
            }
        }
    }
}
