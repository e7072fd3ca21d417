/*
 * Command-line sample that sends an order number, text, color and effect to the device at the
 * given IP, then reads the device's info back and prints each field. If either call fails, it
 * prints that call's error message and stops.
 */
using Client.IssueArea.Client;
using Client.IssueArea.Models;
using Serilog;
using System;
using System.Net;

// Arguments: IP ORDER TEXT COLOR EFFECT
var logger = new LoggerConfiguration().WriteTo.Console().CreateLogger();
var client = new PlatformClient(logger);
var ipAddress = IPAddress.Parse(args[0]);

// Color and effect must be integers because int.Parse throws on anything else, and fewer than five
// arguments throw before any request is sent.
var setResponse = client.SetInfo(ipAddress, new PlatformParam(args[1], args[2], int.Parse(args[3]), int.Parse(args[4])));
if (!setResponse.IsSuccessful)
{
    Console.WriteLine(setResponse.ErrorMessage);
    return;
}

var response = client.GetInfo(ipAddress);
if (!response.IsSuccessful)
{
    Console.WriteLine(response.ErrorMessage);
    return;
}

var info = response.Data;
Console.WriteLine($"State: {info.State}");
Console.WriteLine($"Last activation: {info.LastActivation}");
Console.WriteLine($"Last order number update: {info.LastOrderNumberUpdate}");
Console.WriteLine($"Order number: {info.OrderNumber}");
Console.WriteLine($"Text: {info.Text}");
Console.WriteLine($"Color: {info.Color}");
Console.WriteLine($"Effect: {info.Effect}");
