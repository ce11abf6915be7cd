/*
 * Conditions that start and end tutorial and guide steps: a Quantifier compares a counted value
 * with a fixed one, e.g. "count >= 1".
 */
using System;

public static class TutorialTriggers
{
    public enum QuantifierRelation
    {
        Equals,
        NotEquals,
        LessThan,
        LessThanOrEqual,
        GreaterThan,
        GreaterThanOrEqual
    }

    [Serializable]
    public class Quantifier
    {
        public QuantifierRelation Relation;
        public int Value;

        public Quantifier()
        {
            Relation = QuantifierRelation.GreaterThanOrEqual;
            Value = 1;
        }

        public Quantifier(QuantifierRelation relation, int value)
        {
            Relation = relation;
            Value = value;
        }

        /// <summary>
        /// True when quantity stands in Relation to Value; with GreaterThanOrEqual and 2, 3 passes
        /// and 1 fails.
        /// </summary>
        public bool Validate(int quantity)
        {
            switch (Relation)
            {
                case QuantifierRelation.Equals:
                    return quantity == Value;
                case QuantifierRelation.NotEquals:
                    return quantity != Value;
                case QuantifierRelation.LessThan:
                    return quantity < Value;
                case QuantifierRelation.LessThanOrEqual:
                    return quantity <= Value;
                case QuantifierRelation.GreaterThan:
                    return quantity > Value;
                default:
                    return quantity >= Value;
            }
        }

        /// <summary>
        /// The relation as an operator, e.g. "&gt;=", for log lines.
        /// </summary>
        public static string GetRelationOperator(QuantifierRelation relation)
        {
            switch (relation)
            {
                case QuantifierRelation.Equals:
                    return "==";
                case QuantifierRelation.NotEquals:
                    return "!=";
                case QuantifierRelation.LessThan:
                    return "<";
                case QuantifierRelation.LessThanOrEqual:
                    return "<=";
                case QuantifierRelation.GreaterThan:
                    return ">";
                default:
                    return ">=";
            }
        }

        public override string ToString()
        {
            return GetRelationOperator(Relation) + Value;
        }
    }
}
