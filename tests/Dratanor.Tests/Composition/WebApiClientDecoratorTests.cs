/*
 * Checks that WebApiClientNoVersionDecorator answers CheckVersion itself, with an up-to-date
 * result on the stable track, and never calls the inner client for it. Other calls are passed
 * through. The inner client is a DispatchProxy that records each member name called on it. It
 * returns a completed task, or a task of the return type's default value.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using Dratanor.Oak.Composition.Decorators;
using Dratanor.WebApi;
using Dratanor.WebApi.Models;
using Xunit;

namespace Dratanor.Tests.Composition
{
    public class WebApiClientDecoratorTests
    {
        [Fact]
        public async Task No_version_decorator_answers_the_version_check_itself_and_forwards_the_rest()
        {
            var inner = RecordingClient.Create(out var calls);
            var client = new WebApiClientNoVersionDecorator(inner);

            var result = await client.CheckVersion("fingerprint", null, "x64", "a@b.c");
            var upToDate = Assert.IsType<VersionUpToDateResult>(result);
            Assert.Equal(ReleaseTrackType.Stable, upToDate.Track);
            // The version check left no record on the inner client.
            Assert.Empty(calls);

            await client.AvailabilityCheck();
            await client.RequestTokenLogin("a@b.c", "fingerprint");
            Assert.Equal(new[] { nameof(IWebApiClient.AvailabilityCheck), nameof(IWebApiClient.RequestTokenLogin) }, calls);
        }

        /// <summary>
        /// An inner client that records the names of the members called on it.
        /// </summary>
        public class RecordingClient : DispatchProxy
        {
            private List<string> _calls;

            public static IWebApiClient Create(out List<string> calls)
            {
                // The proxy made by DispatchProxy.Create is itself a RecordingClient, so the cast
                // reaches its private list.
                var client = Create<IWebApiClient, RecordingClient>();
                calls = ((RecordingClient)(object)client)._calls = new List<string>();
                return client;
            }

            protected override object Invoke(MethodInfo targetMethod, object[] args)
            {
                _calls.Add(targetMethod.Name);
                var type = targetMethod.ReturnType;
                // A non-generic return type gets Task.CompletedTask, which fits the Task-returning
                // members called here.
                if (!type.IsGenericType)
                {
                    return Task.CompletedTask;
                }

                // T is known only at run time, so Task.FromResult<T> is built by reflection. Value
                // types get a default instance and reference types null.
                var value = type.GenericTypeArguments[0].IsValueType ? Activator.CreateInstance(type.GenericTypeArguments[0]) : null;
                return typeof(Task).GetMethod(nameof(Task.FromResult)).MakeGenericMethod(type.GenericTypeArguments[0]).Invoke(null, new[] { value });
            }
        }
    }
}
