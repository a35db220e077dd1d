using System;
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using Melnoro.Utilities;
using Melnoro.Gameplay;

namespace Melnoro.Script
{
    /// <summary>
    /// \brief Context saver that is used for generating readable debug information
    /// </summary>
    class ContextToString : IContextSaver
    {
        public StringBuilder builder;
        public ContextToString()
        {
            builder = new StringBuilder();
        }

        /// <summary>
        /// <see cref="IContextSaver"/>
        /// </summary>
        public void Save(Type type, string name, bool persistent, object val)
        {

            // Produces lines like: System.String 'name' = 'text' (persistent).
            builder.Append(type).Append(" '").Append(name).Append("' = ");

            if (val != null)
            {
                // Only strings are quoted, so an empty string shows as '' and stays distinct from
                // null.
                if (val is String)
                {
                    builder.Append("'").Append(val).Append("'");
                }
                else
                {
                    builder.Append(val);
                }
            }
            else
            {
                builder.Append("null");
            }
            if (persistent)
            {
                builder.Append(" (persistent)");
            }
            builder.AppendLine();
        }
    }

    /// <summary>
    /// \brief Context saver that is used for getting a list of variable with a specific type
    /// </summary>
    class VariableWithTypes : IContextSaver
    {
        public Context context;
        public Type wanted;
        /// <summary>
        /// Once this context saver has been called on all variables, this
        ///	list will contain all variables of the correct type
        /// </summary>
        public List<ContextVariable> variables = new List<ContextVariable>();

        public VariableWithTypes(Context c, Type t)
        {
            context = c;
            wanted = t;
        }
        public void Save(Type type, string name, bool persistent, object val)
        {
            // Only exact type matches are collected; subclasses of the wanted type are not.
            if (type == wanted)
            {
                variables.Add(new ContextVariable(context, type, name));
            }
        }
    }

    /// <summary>
    /// \brief Context saver that is used for getting a list of all variables
    /// </summary>
    class VariableVector : IContextSaver
    {
        public Context context;
        public List<ContextVariable> variables = new List<ContextVariable>();

        public VariableVector(Context c)
        {
            context = c;
        }
        public void Save(Type type, string name, bool persistent, object val)
        {
            // Every variable is collected whatever its type or persistence.
            variables.Add(new ContextVariable(context, type, name));
        }
    }
}
