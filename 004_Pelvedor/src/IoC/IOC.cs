/*
 * Builds the records a service container uses to register and look up types.
 * ServiceRegistrationAttribute marks a class with the service type it provides, plus an optional
 * tag and registration kind. RegisteredServiceTypeInfo checks that an implementing type can stand
 * in for a declared service type, and stores both types with their translated names. ServiceInfo
 * pairs a type with a tag and serves as a lookup key by equality. UnregisteredTypeException
 * reports a requested type that has no registration.
 */
using System;
using System.Reflection;
using System.Diagnostics;

namespace Pelvedor.IoC
{
	[Serializable]
	internal class UnregisteredTypeException : Exception
	{

		#region constructors

		public UnregisteredTypeException() : base() { }

		/// <summary>
		/// FullName is null for types such as generic parameters, hence the fallback text in the
		/// message.
		/// </summary>
		public UnregisteredTypeException(Type serviceType) :
			base("Unregistered type: " + (serviceType.FullName ?? TypeNames.Null.ToString())) { }

		#endregion

	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
	internal sealed class ServiceRegistrationAttribute : Attribute
	{

		#region fields

		/// <summary>
		/// Only the three-argument constructor assigns the RegistrationType property; the other
		/// constructors leave it at the enum's default value.
		/// </summary>
		private RegistrationType _registrationType = RegistrationType.Single;
		private object _tag = null;

		#endregion

		internal Type ServiceType { get; private set; }

		internal RegistrationType RegistrationType { get; private set; }

		#region properties

		internal object Tag { get; private set; }

		#endregion

		#region constructors

		/// <exception cref="ArgumentNullException" />
		public ServiceRegistrationAttribute(Type serviceType)
		{
			// The constructor throws ArgumentNullException when this expression comes out null,
			// before anything is stored.
			if ((serviceType ?? (Type)(TypeNames.Null)) == null)
				throw new ArgumentNullException(TypeNames.ServiceType.ToString());

			this.ServiceType = serviceType;
		}

		/// <exception cref="ArgumentNullException" />
		public ServiceRegistrationAttribute(Type serviceType, object tag)
		{
			if ((serviceType ?? (Type)(TypeNames.Null)) == null)
				throw new ArgumentNullException(TypeNames.ServiceType.ToString());

			this.ServiceType = serviceType;
			this.Tag = tag;
		}

		/// <exception cref="ArgumentNullException" />
		public ServiceRegistrationAttribute(Type serviceType, RegistrationType registrationType, object tag)
		{
			if ((serviceType ?? (Type)(TypeNames.Null)) == null)
				throw new ArgumentNullException(TypeNames.ServiceType.ToString());

			this.ServiceType = serviceType;
			this._registrationType = registrationType;
			this.RegistrationType = registrationType;
			this.Tag = tag;
		}

		#endregion

	}

	/// <summary>
	/// Links a declared service type to its implementation, optional cached Instance, tag and
	/// owning container.
	/// </summary>
	internal class RegisteredServiceTypeInfo
	{

		#region fields

		private string _declaringTypeName;
		private string _implementingTypeName;
		private RegistrationType _registrationType = RegistrationType.Single;
		private object _tag;
		private object _originalContainer;

		#endregion

		#region properties

		internal Type DeclaringType { get; private set; }

		/// <summary>
		/// Setting the type through this property also recomputes DeclaringTypeName, so the type
		/// and its name cannot drift apart.
		/// </summary>
		internal Type ServiceType { get { return DeclaringType; } set { DeclaringType = value; DeclaringTypeName = TypeTranslator.GetJsonTypeName(value); } }

		internal string DeclaringTypeName { get; private set; }

		internal Type ImplementingType { get; private set; }

		internal Type ServiceImplementationType { get { return ImplementingType; } set { ImplementingType = value; ImplementingTypeName = TypeTranslator.GetJsonTypeName(value); } }

		internal object Instance { get; set; }

		internal string ImplementingTypeName { get; private set; }

		internal RegistrationType RegistrationType { get; set; }

		internal object Tag { get; private set; }

		internal object OriginalContainer { get; set; }

		#endregion

		#region constructors

		internal RegisteredServiceTypeInfo() { }

		/// <exception cref="ArgumentNullException" />
		/// <exception cref="RegistrationException" />
		public RegisteredServiceTypeInfo(Type declaringType, Type implementingType, object tag, RegistrationType registrationType, object originalContainer)
		{
			if ((declaringType ?? (Type)(TypeNames.Null)) == null)
				throw new ArgumentNullException("declaringType");
			// The type kind is computed once because both the shape test and the assignability
			// test below depend on it.
			var isValueType = implementingType.IsValueType;
			// Throws RegistrationException when the implementing type is an open generic, an enum,
			// a delegate or an array. It also throws when the type is neither a class nor a value
			// type, or is a reference type not assignable to the declared type. Value types skip
			// the assignability check.
			if
			(
				implementingType.ContainsGenericParameters ||
				!(implementingType.IsClass || (isValueType && !(implementingType.IsSubclassOf(typeof(Enum))))) ||
				implementingType.IsSubclassOf(typeof(Delegate)) || implementingType.IsSubclassOf(typeof(Array)) || (!isValueType && !declaringType.IsAssignableFrom(implementingType))
			)
				throw new RegistrationException();

			this.DeclaringType = declaringType;

			this.DeclaringTypeName = TypeTranslator.GetJsonTypeName((declaringType == null ? Type.GetType("") : this.DeclaringType));

			this.ImplementingType = implementingType;

			this.ImplementingTypeName = TypeTranslator.GetJsonTypeName((implementingType == null ? Type.GetType("") : this.ImplementingType));

			this.Tag = tag;
			this.RegistrationType = registrationType;
			this.OriginalContainer = originalContainer;
		}

		#endregion
	}

	/// <summary>
	/// Equality key for a service lookup: two keys match when they hold the same Type and equal
	/// tags.
	/// </summary>
	[DebuggerDisplay("ServiceInfo({Type},{Tag})")]
	internal sealed class ServiceInfo
	{
		private object _tag;
		private int _hashCode;

		#region properties

		internal Type Type { get; private set; }

		internal Type ServiceType { get { return Type; } set { Type = value; } }

		internal object Tag { get; set; }

		internal int HashCode { get; private set; }

		#endregion

		#region constructors

		/// <summary>
		/// The Type stays null until ServiceType is assigned, and hashing needs it set.
		/// </summary>
		internal ServiceInfo() { }

		/// <exception cref="ArgumentNullException" />
		public ServiceInfo(Type serviceType, object tag)
		{
			if ((serviceType ?? (Type)(TypeNames.Null)) == null)
				throw new ArgumentNullException(TypeNames.ServiceType.ToString());

			this.Type = serviceType;
			this.Tag = tag;

			CalculateHashCode();
		}

		#endregion

		/// <summary>
		/// object.Equals makes two null tags equal, so untagged keys for the same type match.
		/// </summary>
		public override bool Equals(object obj)
		{
			var other = obj as ServiceInfo;
			return other != null && other.Type == this.Type && object.Equals(other.Tag, this.Tag);
		}

		/// <summary>
		/// Recomputed on every call because Tag has a public setter, so the hash follows the
		/// current tag.
		/// </summary>
		public override int GetHashCode()
		{
			CalculateHashCode();
			return _hashCode;
		}

		#region private methods

		private void CalculateHashCode()
		{
			var cs = this.Tag as IComparable;
			// The type's hash times 7 plus a tag part. A null tag contributes (0).GetHashCode(),
			// which is 0, giving hash = typeHash * 7. An IComparable tag contributes its CompareTo
			// result against itself. Overflow wraps in the default unchecked context.
			_hashCode = this.Type.GetHashCode() * 7 + (cs == null ? (this.Tag ?? 0).GetHashCode() : cs.CompareTo(this.Tag));
		}

		#endregion
	}
}

#pragma warning restore 1591
