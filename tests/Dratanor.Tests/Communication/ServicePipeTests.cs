/*
 * Runs a real ServiceServer and ServiceClient on an address unique to each test, both sharing one
 * SerializationService. That service's TypeModel registers every request, response and clipboard
 * type the exchange needs. A client adds a RequestReceived handler and starts, and the test waits
 * until the server counts it. A request it then sends comes back with the answers its handler
 * added. The server is started before the client and stopped in finally, so a failed assertion
 * leaves nothing listening.
 */
using Dratanor.Communication;
using Dratanor.Communication.Requests;
using Dratanor.Communication.Responses;
using Dratanor.Communication.Service;
using Dratanor.Data.Primitives;
using Dratanor.Oak.Communication.ComPackages;
using Dratanor.Oak.Communication.DataContracts;
using Dratanor.Serialization;
using Xunit;

namespace Dratanor.Tests.Communication;

public sealed class ServicePipeTests
{
    private sealed class Provider(TypeModel model) : ITypeModelProvider
    {
        public TypeModel Model { get; } = model;
    }

    private static SerializationService CreateService()
    {
        var model = new TypeModel();
        model.Register<ConnectRequest.Serializer>();
        model.Register<ConnectionCheckRequest.Serializer>();
        model.Register<DisconnectRequest.Serializer>();
        model.Register<AggregateResponse.Serializer>();
        model.Register<DefaultResponse.Serializer>();
        model.Register<ErrorResponse.Serializer>();
        model.Register<GetClipboardDataRequest.Serializer>();
        model.Register<GetClipboardDataResponse.Serializer>();
        model.Register<ClipboardData.Serializer>();
        model.Register<ExcelClipboardData.Serializer>();
        // Fields declared as these interfaces or as the ClipboardData base hold concrete subtypes
        // such as ExcelClipboardData, so each is registered for dynamic binding.
        model.RegisterDynamicBinding<ICommunicationRequest>();
        model.RegisterDynamicBinding<ICommunicationResponse>();
        model.RegisterDynamicBinding<ClipboardData>();
        model.RegisterDynamicBinding<IColumnDimensionSpan>();
        model.RegisterDynamicBinding<IRowDimensionSpan>();
        return new SerializationService(new Provider(model));
    }

    // The server takes up and lets go of a client on its own pipe threads; under load that can come a
    // moment after the client's call has returned.
    private static async Task CountReaches(ServiceServer server, int count)
    {
        // Polls up to 100 times at 50 ms, about five seconds, then asserts. A timeout thus fails
        // showing the actual count.
        for (int i = 0; i < 100 && server.ClientCount != count; i++) await Task.Delay(50);
        Assert.Equal(count, server.ClientCount);
    }

    /// <summary>
    /// Eight hex characters of a new Guid keep tests that run side by side off each other's pipes.
    /// </summary>
    private static string NewAddress() => "dratanor_test_" + Guid.NewGuid().ToString("N")[..8];

    [Fact]
    public async Task A_request_sent_by_a_client_is_answered_by_the_connected_clients_through_the_server()
    {
        var service = CreateService();
        var factory = new BinarySerializationIOFactory();
        string address = NewAddress();
        var server = new ServiceServer(service, factory, address);
        var client = new ServiceClient(service, factory, address);
        ICommunicationRequest received = null;
        // The lambda is added with weak: false, since nothing else holds it.
        client.RequestReceived.Add((_, args) =>
        {
            received = args.Request;
            args.AddResponse(new GetClipboardDataResponse(new ExcelClipboardData { Path = @"C:\book.xlsx", SheetName = "Sales" }));
        }, weak: false);

        server.Start();
        try
        {
            await client.StartAsync();
            // Sending before the server has taken up the client could leave no one to answer.
            await CountReaches(server, 1);

            // The sender is also the only connected client, so the answer is the one its own
            // handler added.
            ServiceRequestResponse response = await client.SendAsync(new GetClipboardDataRequest());

            Assert.IsType<GetClipboardDataRequest>(received);
            // The answer must keep its concrete ExcelClipboardData type and both its fields.
            var data = Assert.IsType<ExcelClipboardData>(response.Expect<GetClipboardDataResponse>().ClipboardData);
            Assert.Equal(@"C:\book.xlsx", data.Path);
            Assert.Equal("Sales", data.SheetName);

            await client.StopAsync();
            // Stopping the client must also remove it from the server's count.
            await CountReaches(server, 0);
        }
        finally
        {
            server.Stop();
        }
    }

    [Theory]
    [InlineData(0, 200_000)] // a message longer than one read of the pipe
    [InlineData(1700, 10)] // an answer that comes after the server's read timeout
    public async Task A_long_or_late_answer_reaches_the_client_whole(int delay, int length)
    {
        var service = CreateService();
        var factory = new BinarySerializationIOFactory();
        string address = NewAddress();
        var server = new ServiceServer(service, factory, address);
        var client = new ServiceClient(service, factory, address);
        // 200_000 characters are longer than one read of the pipe, so the message must be
        // reassembled.
        string path = new('x', length);
        client.RequestReceived.Add((_, args) =>
        {
            // Holds the answer back by the given delay; 1700 ms runs past the server's read
            // timeout.
            Thread.Sleep(delay);
            args.AddResponse(new GetClipboardDataResponse(new ExcelClipboardData { Path = path }));
        }, weak: false);

        server.Start();
        try
        {
            await client.StartAsync();
            await CountReaches(server, 1);

            ServiceRequestResponse response = await client.SendAsync(new GetClipboardDataRequest());

            Assert.Equal(path, Assert.IsType<ExcelClipboardData>(response.Expect<GetClipboardDataResponse>().ClipboardData).Path);
            await client.StopAsync();
        }
        finally
        {
            server.Stop();
        }
    }

    [Fact]
    public async Task A_client_that_cannot_be_called_back_is_refused_with_an_error_response()
    {
        var service = CreateService();
        var factory = new BinarySerializationIOFactory();
        string address = NewAddress();
        var server = new ServiceServer(service, factory, address);

        server.Start();
        try
        {
            // The ConnectRequest names a fresh address where nothing listens, so the server cannot
            // call back. It answers with an error and does not count the client.
            var response = await new CommunicationClient(service, factory, address).SendAsync(new ConnectRequest(NewAddress()), CancellationToken.None);

            Assert.IsType<ErrorResponse>(response);
            Assert.Equal(0, server.ClientCount);
        }
        finally
        {
            server.Stop();
        }
    }
}
