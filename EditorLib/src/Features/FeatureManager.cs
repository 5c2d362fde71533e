/*
 * Keeps one shared registry that attaches feature objects to any target object. Register appends a
 * feature to the target's list, creates the list on first use and skips duplicates. GetFeatures
 * copies the list into an array, and GetFeature returns the first entry that is an instance of a
 * given type. Targets are matched through Hashtable hashing and equality.
 */
namespace Editor.Features
{
	using System;
	using System.Reflection;
	using System.Collections;
	using System.ComponentModel;
	
	/// <summary>
	/// Feature manager
	/// </summary>
	public class FeatureManager
	{
		static public readonly FeatureManager Instance = new FeatureManager();

		private FeatureManager()
		{
			m_dicTargetToFeatureList = new Hashtable();
		}

		public void Register(object target, IFeature feature)
		{
			IList featureList = GetOrCreateFeatureList(target);
			// Contains uses equality, so registering the same feature twice leaves a single entry.
			if(!featureList.Contains(feature))
				featureList.Add(feature);
		}
		public IFeature[] GetFeatures(object target)
		{
			IFeature[] features = null;
			IList featureList = GetFeatureList(target);
			// An unknown target gives an empty array rather than null.
			if(featureList != null) 
			{
				features = new IFeature[featureList.Count];
				for(int i = 0; i < features.Length; i++)
					features[i] = featureList[i] as IFeature;
			}
			else
				features = new IFeature[0];
			return features;		
		}
		
		/// <summary>
		/// Returns the first registered feature of the target that is an instance of the given type.
		/// </summary>
		/// <param name="target"></param>
		/// <param name="featureType"></param>
		/// <returns></returns>
		public IFeature GetFeature(object target, Type featureType)
		{
			IFeature feature = null;

			IList featureList = GetFeatureList(target);
			if(featureList != null) 
			{
				// Registration order decides which feature is returned when several fit the type;
				// an unknown target gives null.
				foreach (IFeature fi in featureList) 
				{
					if(featureType.IsInstanceOfType(fi)) 
					{
						feature = fi;
						break;
					}
				}
			}
			return feature;
		}
		
		private IList GetFeatureList(object target)
		{
			IList features = m_dicTargetToFeatureList[target] as IList;
			
			return features;
		}

		private IList GetOrCreateFeatureList(object target)
		{
			IList features = GetFeatureList(target);
			if(features == null)
			{
				features = new ArrayList();
				m_dicTargetToFeatureList[target] = features;
			}
			return features;
		}
			
		/// <summary>
		/// Maps each target to an ArrayList of its features. This class adds entries but never
		/// removes them.
		/// </summary>
		private Hashtable m_dicTargetToFeatureList;
	}
}
