using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Windows;

namespace PhaseIt
{
/// <summary>
/// Lets a .phi file build only the types that a saved project holds, so that a file from elsewhere runs no code when it loads
/// </summary>
public class ProjectFileBinder : SerializationBinder
{
   /// <summary>
   /// A type missing here makes the load fail. Every type held in a serialized field of a project
   /// must be listed, or saved files stop loading.
   /// </summary>
   private static readonly Type[] projectTypes = { typeof(Project), typeof(Category), typeof(ProjectPDFEntry),
      typeof(List<Category>), typeof(List<ProjectPDFEntry>), typeof(Point), typeof(int?) };

   public override Type BindToType(string assemblyName, string typeName)
   {
      foreach (Type type in projectTypes)
      {
         // Both the full type name and the full assembly name must match, so a same-named type
         // from another assembly is refused.
         if (type.FullName == typeName && type.Assembly.FullName == assemblyName)
            return type;
      }

      // Throwing, rather than returning null, stops the load at the first type outside the list.
      throw new SerializationException(typeName + " is not part of a PhaseIt project.");
   } // BindToType()
} // class ProjectFileBinder
} // namespace
