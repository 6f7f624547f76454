/*
 * Builds a DynamoDB filter expression string and its matching expression attribute values from a
 * list of filter descriptions. Create first has SetParameters assign numbered placeholders, kept
 * in each filter's private Parameters list. It then turns each filter into one condition and joins
 * them with AND. Last, GetExpressionAttributeValues pairs each placeholder with a typed
 * AttributeValue built from that filter's Values.
 */
using Amazon.DynamoDBv2.Model;
using System;
using System.Collections.Generic;

public class FilterBuilder
{
    public FilterBuilder(string property, PropertyType type, ComparisonType comparison, List<string> values = null)
    {
        Parameters = new List<string>();
        Property = property;
        Type = type;
        Comparison = comparison;
        Values = values;
    }

    public string Property { get; set; }

    public PropertyType Type { get; set; }

    public ComparisonType Comparison { get; set; }

    public List<string> Values { get; set; }

    private List<string> Parameters { get; set; }

    /// <summary>
    /// An empty list gives an empty string and an empty dictionary. Cases read Parameters by index,
    /// so single-value comparisons need one value and Between needs two, or indexing throws.
    /// Example: A Equals ["x"] and B Between ["1","5"] give "A = :val1  AND B BETWEEN :val2 AND
    /// :val3".
    /// </summary>
    public static string Create(List<FilterBuilder> filters, out Dictionary<string, AttributeValue> expressionAttributeValues)
    {
        List<string> resultList = new List<string>();
        string result = string.Empty;

        // Must run before the switch, because every case except AttributeNotExists reads the
        // placeholders it assigns.
        SetParameters(filters);

        filters.ForEach((f) =>
        {
            string comparisonResult = string.Empty;
            switch (f.Comparison)
            {
                case ComparisonType.Equals:
                    comparisonResult = string.Format(" = {0} ", f.Parameters[0]);
                    resultList.Add(f.Property + comparisonResult);
                    break;

                case ComparisonType.NotEquals:
                    comparisonResult = string.Format(" <> {0} ", f.Parameters[0]);
                    resultList.Add(f.Property + comparisonResult);
                    break;

                case ComparisonType.Contains:
                    // Here the property goes inside the function call as its first argument
                    // instead of in front of an operator.
                    comparisonResult = string.Format(" contains({0}, {1}) ", f.Property, f.Parameters[0]);
                    resultList.Add(comparisonResult);
                    break;

                case ComparisonType.AttributeNotExists:
                    comparisonResult = string.Format(" attribute_not_exists({0})", f.Property);
                    resultList.Add(comparisonResult);

                    // This comparison does not receive value
                    break;

                case ComparisonType.LessThan:
                    comparisonResult = string.Format(" < {0} ", f.Parameters[0]);
                    resultList.Add(f.Property + comparisonResult);
                    break;

                case ComparisonType.LessThanOrEquals:
                    comparisonResult = string.Format(" <= {0} ", f.Parameters[0]);
                    resultList.Add(f.Property + comparisonResult);
                    break;

                case ComparisonType.MoreThan:
                    comparisonResult = string.Format(" > {0} ", f.Parameters[0]);
                    resultList.Add(f.Property + comparisonResult);
                    break;

                case ComparisonType.MoreThanOrEquals:
                    comparisonResult = string.Format(" >= {0} ", f.Parameters[0]);
                    resultList.Add(f.Property + comparisonResult);
                    break;

                case ComparisonType.In:
                    // Lists every placeholder of the filter, so three scalar values become "IN
                    // (:val1, :val2, :val3)"; a set type has only one placeholder here.
                    comparisonResult = string.Format(" IN ({0}) ", string.Join(", ", f.Parameters.ToArray()));
                    resultList.Add(f.Property + comparisonResult);
                    break;

                case ComparisonType.Between:
                    // Only the first two placeholders are used; further values still get
                    // placeholders and attribute values.
                    comparisonResult = string.Format(" BETWEEN {0} AND {1}", f.Parameters[0], f.Parameters[1]);
                    resultList.Add(f.Property + comparisonResult);
                    break;
            }
        });

        result = string.Join(" AND ", resultList.ToArray());

        expressionAttributeValues = GetExpressionAttributeValues(filters);

        return result;
    }

    /// <summary>
    /// The counter starts at 1 and is shared across all filters, so placeholder names are unique
    /// within one expression.
    /// </summary>
    private static void SetParameters(List<FilterBuilder> filters)
    {
        int parameterNumber = 1;

        filters.ForEach((f) =>
        {
            // Clearing first stops placeholders from piling up when the same filter objects go
            // through Create more than once.
            f.Parameters.Clear();
            // Null Values gets no placeholder, which suits AttributeNotExists; a set type gets at
            // most one, and none when the set is empty.
            if (f.Values != null && (f.Type == PropertyType.StringSet || f.Type == PropertyType.NumberSet))
            {
                // A set is sent whole through a single placeholder.
                if (f.Values.Count > 0)
                {
                    f.Parameters.Add(":val" + parameterNumber);
                    parameterNumber++;
                }
            }
            else if (f.Values != null)
            {
                f.Values.ForEach((v) =>
                {
                    f.Parameters.Add(":val" + parameterNumber);
                    parameterNumber++;
                });
            }
        });
    }

    /// <summary>
    /// Placeholder i of a scalar filter maps to Values[i], while a set filter's single placeholder
    /// carries the whole Values list. Keys stay unique because SetParameters numbered them across
    /// the list, so Add does not meet a duplicate.
    /// </summary>
    private static Dictionary<string, AttributeValue> GetExpressionAttributeValues(List<FilterBuilder> filters)
    {
        Dictionary<string, AttributeValue> result = new Dictionary<string, AttributeValue>();

        filters.ForEach((f) =>
        {
            for (int i = 0; i < f.Parameters.Count; i++)
            {
                string parameter = f.Parameters[i];

                AttributeValue attribute = null;
                switch (f.Type)
                {
                    case PropertyType.Number:
                        // The number stays as text in N.
                        attribute = new AttributeValue { N = f.Values[i] };
                        break;

                    case PropertyType.String:
                        attribute = new AttributeValue { S = f.Values[i] };
                        break;

                    case PropertyType.StringSet:
                        attribute = new AttributeValue { SS = f.Values};
                        break;

                    case PropertyType.NumberSet:
                        attribute = new AttributeValue { NS = f.Values };
                        break;

                    case PropertyType.Bool:
                        // bool.Parse accepts only "true" or "false", ignoring case and surrounding
                        // white space, and throws otherwise.
                        attribute = new AttributeValue { BOOL = bool.Parse(f.Values[i]) };
                        break;
                }

                result.Add(parameter, attribute);
            }
        });

        return result;
    }

    /// <summary>
    /// Chooses which AttributeValue member receives the filter's values.
    /// </summary>
    public enum PropertyType
    {
        Number,
        String,
        NumberSet,
        StringSet,
        Bool
    }

    /// <summary>
    /// Create maps each member to one condition form.
    /// </summary>
    public enum ComparisonType
    {
        Equals,
        NotEquals,
        In,
        Contains,
        Between,
        LessThan,
        LessThanOrEquals,
        MoreThan,
        MoreThanOrEquals,
        AttributeNotExists
    }
}
