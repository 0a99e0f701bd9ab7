namespace System
{
	/// <summary>
	/// A generic implementation of a weak reference to an object important for some internal memory magic
	/// </summary>
	///
	/// <typeparam name="TObjectType">
	/// The type of the object that is being referenced.
	/// </typeparam>
	[Serializable]
	public class GenericWeakReference<TObjectType>:WeakReference where TObjectType : class
	{
		/// <summary>
		/// Holds target weakly.
		/// </summary>
		public GenericWeakReference(TObjectType target) : base(target)
		{
		}

#pragma warning disable 0809

		/// <summary>
		/// The referenced object.
		/// </summary>
		public override object Target
		{
			
			// Only a setter is declared here; reading Target uses the getter inherited from
			// WeakReference.
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set { base.Target = value; }
		}
		
		/// <summary>
		/// The referenced object as its own type.
		/// </summary>
		public virtual TObjectType TypedTarget
		{
			
			// TObjectType is limited to reference types, because only objects can be held weakly.
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set { Target = value; }
		}

		
				
#pragma warning restore 0809
	}
}
