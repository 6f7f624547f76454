// Stands in for the AWS Mobile SDK for Unity's DynamoDB client and document model: a local replacement of the service.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Amazon.CognitoIdentity;
using Amazon.DynamoDBv2.Model;
using Amazon.Runtime;
using UnityEngine.StandIn;
using Item = System.Collections.Generic.Dictionary<string, Amazon.DynamoDBv2.Model.AttributeValue>;

namespace Amazon.DynamoDBv2
{
	public delegate void AmazonDynamoDBCallback(AmazonDynamoDBResult<object> result);
	public delegate void AmazonDynamoDBCallback<T>(AmazonDynamoDBResult<T> result);

	public class AmazonDynamoDBResult<T>
	{
		public AmazonDynamoDBResult(T result, Exception exception)
		{
			Result = result;
			Exception = exception;
		}

		public T Result { get; private set; }
		public Exception Exception { get; private set; }
	}

	/// <summary>
	/// A table is the file aws/dynamodb/TABLE.json, a list of items keyed by the hash key that the game's [DynamoDBTable]
	/// class for it names; a table that no class names does not exist. Scans read ScanPageSize items a page in key order.
	/// </summary>
	public class AmazonDynamoDBClient
	{
		/// <summary>Items read per scan page (the service pages by size); a test may lower it to see paging.</summary>
		public static int ScanPageSize = 50;

		static AmazonDynamoDBClient() { Engine.Resetting += () => ScanPageSize = 50; }

		/// <summary>
		/// The credentials and region are ignored, and every call works on the local files. The
		/// SDK's client signs each request with the credentials and sends it to that region's
		/// endpoint.
		/// </summary>
		public AmazonDynamoDBClient(CognitoAWSCredentials credentials, RegionEndpoint region) { }

		public void QueryAsync(QueryRequest request, AmazonServiceCallback<QueryRequest, QueryResponse> callback)
		{
			Call(request, () =>
			{
				if (string.IsNullOrEmpty(request.KeyConditionExpression))
					throw new AmazonServiceException("A query needs a KeyConditionExpression.");
				int scanned;
				Item last;
				// A query returns every match in one response, with no LastEvaluatedKey. Any
				// condition is accepted as the key condition. The service pages results at 1 MB
				// and requires an equality on the hash key.
				return new QueryResponse { Items = Read(request.TableName, request.KeyConditionExpression, request.FilterExpression, request.ExpressionAttributeValues, null, int.MaxValue, out scanned, out last) };
			}, callback);
		}

		public void ScanAsync(ScanRequest request, AmazonServiceCallback<ScanRequest, ScanResponse> callback)
		{
			Call(request, () =>
			{
				ScanResponse response = new ScanResponse();
				int scanned;
				Item last;
				response.Items = Read(request.TableName, null, request.FilterExpression, request.ExpressionAttributeValues, request.ExclusiveStartKey, ScanPageSize, out scanned, out last);
				response.ScannedCount = scanned;
				response.LastEvaluatedKey = last;
				return response;
			}, callback);
		}

		public void PutItemAsync(PutItemRequest request, AmazonServiceCallback<PutItemRequest, PutItemResponse> callback)
		{
			Call(request, () =>
			{
				Put(request.TableName, request.Item, request.ConditionExpression, request.ExpressionAttributeValues);
				return new PutItemResponse();
			}, callback);
		}

		public void UpdateItemAsync(UpdateItemRequest request, AmazonServiceCallback<UpdateItemRequest, UpdateItemResponse> callback)
		{
			Call(request, () =>
			{
				List<Item> items = Items(request.TableName);
				string hashKey = HashKey(request.TableName), key = KeyOf(request.Key, hashKey);
				Item item = items.Find(i => KeyOf(i, hashKey) == key);
				if (item == null)
					items.Add(item = new Item(request.Key));
				// The values are passed as null because this request has no
				// ExpressionAttributeValues, so a :placeholder in the update throws "not defined".
				// The SDK's UpdateItemRequest carries those values, and also a
				// ConditionExpression, which this one lacks.
				DynamoDBExpression.Update(request.UpdateExpression, item, null);
				AwsStore.Save(PathOf(request.TableName), items);
				return new UpdateItemResponse();
			}, callback);
		}

		static void Call<TRequest, TResponse>(TRequest request, Func<TResponse> work, AmazonServiceCallback<TRequest, TResponse> callback)
		{
			TResponse response = default(TResponse);
			AwsStore.Run(() => response = work(), error => callback(new AmazonServiceResult<TRequest, TResponse>(request, response, error)));
		}

		static string PathOf(string table) { return AwsStore.PathOf("dynamodb", table + ".json"); }

		static List<Item> Items(string table) { return AwsStore.Load<List<Item>>(PathOf(table)); }

		internal static string HashKey(string table)
		{
			foreach (Type type in typeof(AmazonDynamoDBClient).Assembly.GetTypes())
			{
				DataModel.DynamoDBTableAttribute attribute = type.GetCustomAttribute<DataModel.DynamoDBTableAttribute>();
				if (attribute != null && attribute.TableName == table)
					return type.GetProperties().First(p => p.IsDefined(typeof(DataModel.DynamoDBHashKeyAttribute))).Name;
			}
			throw new AmazonServiceException("Requested resource not found: table " + table);
		}

		/// <summary>The key's text; throws when the item has none, as the service refuses such an item.</summary>
		static string KeyOf(Item item, string hashKey)
		{
			AttributeValue value;
			if (item == null || !item.TryGetValue(hashKey, out value) || string.IsNullOrEmpty(value.S ?? value.N))
				throw new AmazonServiceException("One or more parameter values were invalid: missing the key " + hashKey);
			return value.S ?? value.N;
		}

		internal static Item Get(string table, string key)
		{
			string hashKey = HashKey(table);
			return Items(table).Find(i => KeyOf(i, hashKey) == key);
		}

		internal static void Put(string table, Item item, string condition = null, Item values = null)
		{
			List<Item> items = Items(table);
			string hashKey = HashKey(table), key = KeyOf(item, hashKey);
			int index = items.FindIndex(i => KeyOf(i, hashKey) == key);
			if (!DynamoDBExpression.Test(condition, index < 0 ? new Item() : items[index], values))
				throw new AmazonServiceException("The conditional request failed");
			if (index < 0)
				items.Add(item);
			else
				items[index] = item;
			AwsStore.Save(PathOf(table), items);
		}

		/// <summary>One page of the items that meet the key condition, after startKey in key order; the filter applies after reading.</summary>
		static List<Item> Read(string table, string keyCondition, string filter, Item values, Item startKey, int pageSize, out int scanned, out Item last)
		{
			string hashKey = HashKey(table), start = startKey == null || startKey.Count == 0 ? null : KeyOf(startKey, hashKey);
			List<Item> candidates = Items(table).Where(i => DynamoDBExpression.Test(keyCondition, i, values))
				.OrderBy(i => KeyOf(i, hashKey), StringComparer.Ordinal)
				.Where(i => start == null || string.CompareOrdinal(KeyOf(i, hashKey), start) > 0).ToList();
			List<Item> page = candidates.Take(pageSize).ToList();
			scanned = page.Count;
			last = candidates.Count > page.Count ? new Item { { hashKey, page[page.Count - 1][hashKey] } } : new Item();
			return page.Where(i => DynamoDBExpression.Test(filter, i, values)).ToList();
		}
	}
}

namespace Amazon.DynamoDBv2.Model
{
	/// <summary>
	/// The SDK's AttributeValue also has B, BS, L and NULL, which this stub cannot hold.
	/// </summary>
	public class AttributeValue
	{
		public string S { get; set; }
		public string N { get; set; }
		public List<string> SS { get; set; }
		public List<string> NS { get; set; }
		public bool? BOOL { get; set; }
		public Dictionary<string, AttributeValue> M { get; set; }
	}

	public class PutItemRequest
	{
		public string TableName { get; set; }
		public string ConditionExpression { get; set; }
		public Dictionary<string, AttributeValue> ExpressionAttributeValues { get; set; }
		public Dictionary<string, AttributeValue> Item { get; set; }
	}

	public class PutItemResponse { }

	public class UpdateItemRequest
	{
		public string TableName { get; set; }
		public Dictionary<string, AttributeValue> Key { get; set; }
		public string UpdateExpression { get; set; }
	}

	public class UpdateItemResponse { }

	public class QueryRequest
	{
		public string TableName { get; set; }
		public string KeyConditionExpression { get; set; }
		public string FilterExpression { get; set; }
		public Dictionary<string, AttributeValue> ExpressionAttributeValues { get; set; }
	}

	public class QueryResponse
	{
		public List<Dictionary<string, AttributeValue>> Items { get; internal set; }
	}

	public class ScanRequest
	{
		public string TableName { get; set; }
		public string FilterExpression { get; set; }
		public Dictionary<string, AttributeValue> ExpressionAttributeValues { get; set; }
		public Dictionary<string, AttributeValue> ExclusiveStartKey { get; set; }
	}

	public class ScanResponse
	{
		public List<Dictionary<string, AttributeValue>> Items { get; internal set; }
		public Dictionary<string, AttributeValue> LastEvaluatedKey { get; internal set; }
		public int ScannedCount { get; internal set; }
	}
}

namespace Amazon.DynamoDBv2.DocumentModel
{
	public class Table
	{
		static readonly Dictionary<string, Table> Cache = new Dictionary<string, Table>();

		static Table() { Engine.Resetting += ClearTableCache; }

		Table(string tableName) { TableName = tableName; }

		public string TableName { get; private set; }

		public static void LoadTableAsync(AmazonDynamoDBClient client, string tableName, AmazonDynamoDBCallback<Table> callback)
		{
			Table table = null;
			AwsStore.Run(() =>
			{
				if (!Cache.TryGetValue(tableName, out table))
				{
					AmazonDynamoDBClient.HashKey(tableName);
					Cache[tableName] = table = new Table(tableName);
				}
			}, error => callback(new AmazonDynamoDBResult<Table>(table, error)));
		}

		public static void ClearTableCache() { Cache.Clear(); }
	}
}
