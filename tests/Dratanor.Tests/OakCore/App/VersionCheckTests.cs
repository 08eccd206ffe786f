/*
 * Checks how CheckVersionEffectHandler treats failures of the web client. A
 * ServerConnectionException ends the check without an exception, while any other exception
 * propagates. The client is a DispatchProxy over IWebApiClient that records the arguments of its
 * last call and fails every call. Because of that recording, the test can also check what the
 * handler sent.
 */
using System.Reflection;
using Dratanor.Foundation;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.StateMachine;
using Dratanor.Oak.Core.StateMachine.EffectHandlers;
using Dratanor.Oak.Core.StateMachine.Effects;
using Dratanor.Oak.Core.StateMachine.Messages;
using Dratanor.Oak.Core.StateMachine.Models;
using Dratanor.WebApi;
using Dratanor.WebApi.Exceptions;
using Dratanor.WebApi.Models;
using Xunit;

namespace Dratanor.Tests.OakCore.App;

public class VersionCheckTests
{
    [Fact]
    public async Task AnUnreachableServerEndsTheCheckQuietlyWhileOtherFailuresStillSurface()
    {
        var effect = new CheckVersionEffect(Maybe<MachineGrantAuthentication>.Empty, new AppVersion(2025, 4, "r", 2, 4100), ArchitectureType.X64);
        var messages = new List<IApplicationMessage>();

        var unreachable = Client.Failing(new ServerConnectionException());
        await Handler(unreachable).Handle(effect, messages.Add);
        var broken = Client.Failing(new InvalidOperationException());
        await Assert.ThrowsAsync<InvalidOperationException>(() => Handler(broken).Handle(effect, messages.Add));

        // Each failing run adds one VersionErrorResultMessage, the throwing run included, which
        // gives the count of 2.
        Assert.All(messages, x => Assert.IsType<VersionErrorResultMessage>(x));
        Assert.Equal(2, messages.Count);
        // The arguments come from the proxy's last call: first the machine fingerprint from the
        // test environment, then the release version. That version carries the effect's revision
        // 2, not the environment's revision 0.
        var sent = Assert.IsType<ReleaseVersion>(unreachable.Arguments[1]);
        Assert.Equal((2025, 4, "r", 2, 4100),
            (sent.VersionNumber.Year, sent.VersionNumber.Release, sent.VersionNumber.Type, sent.VersionNumber.Revision, sent.BuildIdentifier.Identifier));
        Assert.Equal("machine", unreachable.Arguments[0]);
    }

    private static CheckVersionEffectHandler Handler(Client client) =>
        new((IWebApiClient)(object)client, new WebLogTests.Environment());

    /// <summary>A web client whose every call fails with the given exception after recording its arguments.</summary>
    public class Client : DispatchProxy
    {
        private Exception _failure = null!;

        public object?[] Arguments { get; private set; } = [];

        public static Client Failing(Exception failure)
        {
            // Create returns the proxy typed as the interface; the double cast reaches the Client
            // instance so the failure can be set before any call is made.
            var client = (Client)(object)Create<IWebApiClient, Client>();
            client._failure = failure;
            return client;
        }

        protected override object? Invoke(MethodInfo? targetMethod, object?[]? args)
        {
            Arguments = args ?? [];
            // Whatever method is called, it returns a faulted Task<IVersionResult>, so the proxy
            // only fits methods with that return type.
            return Task.FromException<IVersionResult>(_failure);
        }
    }
}
