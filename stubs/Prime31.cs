// Stand-in for the Prime31 plug-ins the game calls: the rest kit's Json, Flurry analytics and
// Etcetera for Android. This is a stand-in, not the vendor's code: Json works on System.Text.Json,
// and what the plug-ins would send to a service or show on the device is printed as one line
// through Engine.Print.
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using UnityEngine;

namespace P31RestKit
{
    /// <summary>
    /// Reads any JSON value as plain objects, the way the rest kit hands JSON to the game: objects
    /// become Dictionary&lt;string, object&gt;, arrays List&lt;object&gt;, strings string, numbers
    /// long (or double when not whole), true/false bool. Writes values by their runtime type.
    /// </summary>
    public sealed class JsonObjectConverter : JsonConverter<object>
    {
        public override object Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            switch (reader.TokenType)
            {
                case JsonTokenType.StartObject:
                {
                    Dictionary<string, object> map = new Dictionary<string, object>();
                    while (reader.Read() && reader.TokenType != JsonTokenType.EndObject)
                    {
                        string key = reader.GetString();
                        reader.Read();
                        map[key] = Read(ref reader, typeof(object), options);
                    }
                    return map;
                }
                case JsonTokenType.StartArray:
                {
                    List<object> list = new List<object>();
                    while (reader.Read() && reader.TokenType != JsonTokenType.EndArray)
                    {
                        list.Add(Read(ref reader, typeof(object), options));
                    }
                    return list;
                }
                case JsonTokenType.String:
                    return reader.GetString();
                case JsonTokenType.Number:
                    long whole;
                    if (reader.TryGetInt64(out whole))
                    {
                        return whole;
                    }
                    return reader.GetDouble();
                case JsonTokenType.True:
                    return true;
                case JsonTokenType.False:
                    return false;
                case JsonTokenType.Null:
                    return null;
                default:
                    throw new JsonException("Unexpected JSON token " + reader.TokenType);
            }
        }

        public override void Write(Utf8JsonWriter writer, object value, JsonSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNullValue();
            }
            else if (value.GetType() == typeof(object))
            {
                writer.WriteStartObject();
                writer.WriteEndObject();
            }
            else
            {
                JsonSerializer.Serialize(writer, value, value.GetType(), options);
            }
        }
    }
}

namespace Prime31
{
    /// <summary>
    /// JSON text to and from objects. Untyped values decode as plain objects (see
    /// P31RestKit.JsonObjectConverter), so a map of strings decodes to string values.
    /// </summary>
    public static class Json
    {
        static readonly JsonSerializerOptions Options = CreateOptions();

        static JsonSerializerOptions CreateOptions()
        {
            JsonSerializerOptions options = new JsonSerializerOptions();
            options.IncludeFields = true;
            options.Converters.Add(new P31RestKit.JsonObjectConverter());
            return options;
        }

        public static string encode(object obj)
        {
            if (obj == null)
            {
                return "null";
            }
            return JsonSerializer.Serialize(obj, obj.GetType(), Options);
        }

        public static T decode<T>(string json)
        {
            return JsonSerializer.Deserialize<T>(json, Options);
        }
    }

    /// <summary>
    /// Flurry analytics: each call prints the line the analytics service would receive.
    /// </summary>
    public static class FlurryAnalytics
    {
        public static void startSession(string apiKey, bool enableCrashReporting)
        {
            Engine.Print("Flurry: session started with key " + apiKey);
        }

        public static void logEvent(string eventName, bool isTimed)
        {
            Engine.Print("Flurry: event " + eventName + (isTimed ? " (timed)" : string.Empty));
        }

        public static void endTimedEvent(string eventName)
        {
            Engine.Print("Flurry: timed event ended " + eventName);
        }
    }
}

/// <summary>
/// Etcetera for Android: toasts, the progress dialog, the share sheet, local notifications and the
/// review prompt. Each prints one line saying what the device would show.
/// </summary>
public static class EtceteraAndroid
{
    static int lastNotificationId;

    public static void showToast(string text, bool useShortDuration)
    {
        Engine.Print("Toast: " + text);
    }

    public static void showProgressDialog(string title, string message)
    {
        string shown = string.IsNullOrEmpty(title) ? message : title + " - " + message;
        Engine.Print("Progress dialog: " + shown);
    }

    public static void hideProgressDialog()
    {
        Engine.Print("Progress dialog hidden");
    }

    public static void shareWithNativeShareIntent(string text, string subject, string chooserText, string fullPathToImage)
    {
        string line = "Share: " + subject + " - " + text;
        if (!string.IsNullOrEmpty(fullPathToImage))
        {
            line += " (image " + fullPathToImage + ")";
        }
        Engine.Print(line);
    }

    /// <summary>
    /// Schedules a local notification and returns its id; ids increase from 1.
    /// </summary>
    public static int scheduleNotification(long secondsFromNow, string title, string subtitle, string tickerText)
    {
        lastNotificationId++;
        Engine.Print("Notification scheduled in " + secondsFromNow + " s: " + title + " - " + subtitle);
        return lastNotificationId;
    }

    public static void cancelAllNotifications()
    {
        Engine.Print("Notifications cancelled");
    }

    /// <summary>
    /// The store's review prompt, shown at once.
    /// </summary>
    public static void askForReviewNow(string title, string message, bool isAmazonAppStore = false)
    {
        Engine.Print("Review prompt: " + title + " - " + message);
    }
}
