// Plain stand-in for an AI service: no AI service can be reached here. It listens on 127.0.0.1 and
// answers OpenAI-style chat-completion requests in that service's response shape, with text
// computed from the request's last user message: runs of spaces collapsed and each sentence's
// first letter raised. A request it can't read gets an error answer.
//   AiServer [port]   (default 5077)
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

var port = args.Length > 0 ? int.Parse(args[0]) : 5077;
var listener = new HttpListener();
listener.Prefixes.Add($"http://127.0.0.1:{port}/");
listener.Start();
Console.WriteLine($"AI server stand-in listening on http://127.0.0.1:{port}/");

while (true)
{
    var context = listener.GetContext();
    int status;
    JsonObject answer;
    try
    {
        using var reader = new StreamReader(context.Request.InputStream);
        var request = JsonNode.Parse(reader.ReadToEnd());
        var userMessage = request["messages"].AsArray().Last(m => (string)m["role"] == "user");
        var text = Regex.Replace((string)userMessage["content"], " {2,}", " ");
        text = Regex.Replace(text, @"(^|[.!?]\s+)(\p{Ll})", m => m.Groups[1].Value + m.Groups[2].Value.ToUpperInvariant());

        status = 200;
        answer = new JsonObject
        {
            ["id"] = "chatcmpl-" + Guid.NewGuid().ToString("N"),
            ["object"] = "chat.completion",
            ["created"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
            ["model"] = (string)request["model"],
            ["choices"] = new JsonArray(new JsonObject
            {
                ["index"] = 0,
                ["message"] = new JsonObject { ["role"] = "assistant", ["content"] = text },
                ["finish_reason"] = "stop"
            })
        };
    }
    catch (Exception ex)
    {
        status = 400;
        answer = new JsonObject
        {
            ["error"] = new JsonObject { ["message"] = "Can't read the request: " + ex.Message, ["type"] = "invalid_request_error" }
        };
    }

    var body = Encoding.UTF8.GetBytes(answer.ToJsonString());
    context.Response.StatusCode = status;
    context.Response.ContentType = "application/json";
    context.Response.OutputStream.Write(body);
    context.Response.Close();
}
