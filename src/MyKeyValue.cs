/*
 * Holds the envelope that web API replies are deserialized into. It carries a success flag, a
 * message and a list of keyed values. Setting data or adding a value marks the reply as succeeded,
 * while setting a message marks it failed. The reserved key "[default]" holds the main payload.
 */
using System.Collections.Generic;
using System.Linq;

public class MyKeyValue
{
    public string Key { get; set; }
    public object Value { get; set; }

    public MyKeyValue() { }
    public MyKeyValue(string key, object value)
    {
        Key = key;
        Value = value;
    }
}

public class ServiceReturn
{
    /// <summary>
    /// 是否正常
    /// </summary>
    public bool IsSucceed { get; set; }

    /// <summary>
    /// 数据
    /// </summary>
    public List<MyKeyValue> Data { get; set; }

    public string Message { get; set; }

    /// <summary>
    /// The parameterless constructor starts as a failure with an empty list; JSON deserialization
    /// relies on it.
    /// </summary>
    public ServiceReturn()
    {
        this.IsSucceed = false;
        this.Data = new List<MyKeyValue>();
    }


    public ServiceReturn(object data)
    {
        this.Data = new List<MyKeyValue>();
        this.SetData(data);
    }

    public void SetData(object data)
    {
        this.IsSucceed = true;
        // Only the first "[default]" entry is overwritten, so repeated calls keep a single default
        // entry.
        if (Data.Any(c => c.Key == "[default]"))
            Data.FirstOrDefault(c => c.Key == "[default]").Value = data;
        else
            this.AddData("[default]", data);
    }
    public void SetMessage(string message)
    {
        this.IsSucceed = false;
        this.Message = message;
    }
    public void AddData(string key, object value)
    {
        this.IsSucceed = true;
        this.Data.Add(new MyKeyValue(key, value));
    }
    /// <summary>
    /// With no key, this returns the value of the first entry, whatever its key. It returns null
    /// for a null list, an empty list or a missing key.
    /// </summary>
    public object GetData(string key = null)
    {
        if (this.Data == null)
            return null;

        MyKeyValue kv = null;

        if (key == null)
            kv = this.Data.FirstOrDefault();
        else
            kv = this.Data.FirstOrDefault(c => c.Key == key);

        if (kv == null)
            return null;
        else return kv.Value;
    }
}
