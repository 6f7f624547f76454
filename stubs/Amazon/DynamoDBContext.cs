// Stands in for the AWS Mobile SDK for Unity's DynamoDB object persistence model: the game's table classes saved to the local tables.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Amazon.DynamoDBv2.Model;
using Amazon.Runtime;
using Item = System.Collections.Generic.Dictionary<string, Amazon.DynamoDBv2.Model.AttributeValue>;

namespace Amazon.DynamoDBv2.DataModel
{
	[AttributeUsage(AttributeTargets.Class)]
	public class DynamoDBTableAttribute : Attribute
	{
		public DynamoDBTableAttribute(string tableName) { TableName = tableName; }

		public string TableName { get; private set; }
	}

	[AttributeUsage(AttributeTargets.Property)]
	public class DynamoDBHashKeyAttribute : Attribute { }

	[AttributeUsage(AttributeTargets.Property)]
	public class DynamoDBPropertyAttribute : Attribute { }

	/// <summary>
	/// Each [DynamoDBHashKey] or [DynamoDBProperty] property is an attribute of its name: a string as S, a string map as M of
	/// S values, a string list as SS, a number as N; a null one is left out. Objects are read when the call is made.
	/// </summary>
	public class DynamoDBContext
	{
		/// <summary>
		/// The client is ignored; saves and loads go straight to the local tables.
		/// </summary>
		public DynamoDBContext(AmazonDynamoDBClient client) { }

		public void SaveAsync<T>(T value, AmazonDynamoDBCallback<T> callback)
		{
			string table = TableOf(typeof(T));
			Item item = ToItem(value);
			AwsStore.Run(() => AmazonDynamoDBClient.Put(table, item), error => callback(new AmazonDynamoDBResult<T>(value, error)));
		}

		public void LoadAsync<T>(object hashKey, AmazonDynamoDBCallback<T> callback)
		{
			T value = default(T);
			AwsStore.Run(() => value = FromItem<T>(AmazonDynamoDBClient.Get(TableOf(typeof(T)), Convert.ToString(hashKey, CultureInfo.InvariantCulture))),
				error => callback(new AmazonDynamoDBResult<T>(value, error)));
		}

		public BatchWrite<T> CreateBatchWrite<T>() { return new BatchWrite<T>(); }

		internal static string TableOf(Type type)
		{
			DynamoDBTableAttribute attribute = type.GetCustomAttribute<DynamoDBTableAttribute>(true);
			if (attribute == null)
				throw new AmazonServiceException(type.Name + " has no [DynamoDBTable]");
			return attribute.TableName;
		}

		static IEnumerable<PropertyInfo> Stored(Type type)
		{
			// Only marked properties are stored. The SDK's context stores every public property
			// with a getter and setter unless it carries [DynamoDBIgnore].
			return type.GetProperties().Where(p => p.IsDefined(typeof(DynamoDBHashKeyAttribute)) || p.IsDefined(typeof(DynamoDBPropertyAttribute)));
		}

		internal static Item ToItem(object value)
		{
			Item item = new Item();
			foreach (PropertyInfo property in Stored(value.GetType()))
			{
				object v = property.GetValue(value);
				if (v is string)
					item[property.Name] = new AttributeValue { S = (string)v };
				else if (v is IDictionary<string, string>)
					item[property.Name] = new AttributeValue { M = ((IDictionary<string, string>)v).ToDictionary(p => p.Key, p => new AttributeValue { S = p.Value }) };
				else if (v is IEnumerable<string>)
					item[property.Name] = new AttributeValue { SS = ((IEnumerable<string>)v).ToList() };
				else if (v != null)
					item[property.Name] = new AttributeValue { N = Convert.ToString(v, CultureInfo.InvariantCulture) };
			}
			return item;
		}

		static T FromItem<T>(Item item)
		{
			if (item == null)
				return default(T);
			T value = Activator.CreateInstance<T>();
			foreach (PropertyInfo property in Stored(typeof(T)))
			{
				AttributeValue a;
				if (item.TryGetValue(property.Name, out a))
					property.SetValue(value, property.PropertyType == typeof(string) ? a.S ?? a.N
						: a.M != null ? a.M.ToDictionary(p => p.Key, p => p.Value.S)
						: a.SS != null ? a.SS.ToList()
						: Convert.ChangeType(a.N, property.PropertyType, CultureInfo.InvariantCulture));
			}
			return value;
		}
	}

	public class BatchWrite<T>
	{
		readonly List<T> _values = new List<T>();

		internal BatchWrite() { }

		public void AddPutItems(IEnumerable<T> values) { _values.AddRange(values); }

		public void ExecuteAsync(AmazonDynamoDBCallback callback)
		{
			string table = DynamoDBContext.TableOf(typeof(T));
			List<Item> items = _values.Select(v => DynamoDBContext.ToItem(v)).ToList();
			// Items are put one at a time, so an item that throws stops the batch after the
			// earlier ones are written. The SDK sends them in BatchWriteItem requests of up to 25
			// items.
			AwsStore.Run(() => items.ForEach(i => AmazonDynamoDBClient.Put(table, i)), error => callback(new AmazonDynamoDBResult<object>(null, error)));
		}
	}
}
