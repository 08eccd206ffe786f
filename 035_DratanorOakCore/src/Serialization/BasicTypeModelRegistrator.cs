/*
 * Wraps a type-model provider and registers serializers on its model. They cover clipboard data
 * and clipboard requests and responses, plus the Snapshot and ProgramStateNode types built by
 * ApplicationStateContainer, and IntPtr. It then exposes the same model through its own Model
 * property. Registration happens once, in the constructor.
 */
using Dratanor.Oak.Communication.ComPackages;
using Dratanor.Oak.Communication.DataContracts;
using Dratanor.Oak.Core.Serialization.Adapters;
using Dratanor.Oak.Core.Testing;
using Dratanor.Serialization;

namespace Dratanor.Oak.Core.Serialization
{
    public sealed class BasicTypeModelRegistrator : Dratanor.Serialization.ITypeModelProvider
    {
        public BasicTypeModelRegistrator(Dratanor.Serialization.ITypeModelProvider provider)
        {
            // provider.Model is read only once, and the value that received the registrations is
            // the one Model returns.
            TypeModel providedModel = provider.Model;
            RegisterSerializers(providedModel);
            Model = providedModel;
        }

        public TypeModel Model { get; }

        private static void RegisterSerializers(TypeModel model)
        {
            model.Register<ClipboardData.Serializer>();
            // ClipboardData gets a dynamic binding in addition to its serializer; the other types
            // get only a serializer.
            model.RegisterDynamicBinding<ClipboardData>();
            model.Register<ExcelClipboardData.Serializer>();
            model.Register<SetClipboardDataRequest.Serializer>();
            model.Register<GetClipboardDataRequest.Serializer>();
            model.Register<GetClipboardDataResponse.Serializer>();
            model.Register<Snapshot.Serializer>();
            model.Register<ProgramStateNode.Serializer>();
            model.Register<IntPtrSerializer>();
        }
    }
}
