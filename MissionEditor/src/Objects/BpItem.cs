using System;
using System.Xml;
using System.ComponentModel;

using Editor;
using Editor.JavaClasses;
using Editor.Xml;

namespace MissionEditor.Objects
{
	//Object Item
	//item - instance of specific item
	[TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
	public class BpItem : IXmlObject
	{
		private ItemCountRequest _itemCount;

		//count value from Bp.file
		private int _countOriginal;
		private readonly BpItemsGroup _parentGroup;

		//constructor
		public BpItem(BpItemsGroup parentGroup, ACUnitData itemData, int count, int countOriginal)
		{
			_parentGroup = parentGroup;
			// A null item data gives an empty item whose count is always 0 and cannot be set.
			_itemCount = (itemData == null) ? null : new ItemCountRequest(itemData, count);
			_countOriginal = countOriginal;
		}//AcItem

		public BpItem Clone(BpItemsGroup parentGroup)
		{
			BpItem clone;
			if (_itemCount == null)
				clone = new BpItem(parentGroup, null, 0, _countOriginal);
			else
				clone = new BpItem(parentGroup, _itemCount.Data, _itemCount.Count, _countOriginal);
			return clone;
		}//Clone

		#region Variables
		public int ItemCount
		{
			get
			{
				if (_itemCount != null)
					return _itemCount.Count;
				else
					return 0;
			}//get
			set
			{
				if (_itemCount == null)
					return;

				//count before changing
				int oldSumCountParent = _parentGroup.GetCurrectCount();//count itemas in old state

				//need to reduce other items?
				int sumCountWithoutCurrent = oldSumCountParent - _parentGroup.MaxItems;

				//count with changing count of items
				int newSumCountParent = oldSumCountParent + value - _itemCount.Count;

				//итоговое количество элиментов в разрешенное кол-во
				int initCount = value;
				int overcount = initCount - _itemCount.Count;

				if (newSumCountParent <= _parentGroup.MaxItems)
				{
					initCount = value;
				}
				else if (sumCountWithoutCurrent < 0)
				{
					//the free room below the cap is used first; only the rest
					//is taken from the other items.
					overcount += sumCountWithoutCurrent;
				}//if

				_itemCount.Count = initCount;


				if (newSumCountParent > _parentGroup.MaxItems)
				{
					if (_parentGroup.Items.Count > 1)
					{
						// Each overcount step takes one from each other item above 1, or one from
						// this item when a neighbour is at 1 or below; the neighbour setter
						// recurses with a lower sum.
						while (overcount-- > 0)
						{
							foreach (BpItem neighbourItem in _parentGroup.Items)
							{//decreasing other objects
								if (neighbourItem != this)
								{
									if (neighbourItem.ItemCount > 1)
									{
										neighbourItem.ItemCount--;
									}//if
									else
									{
										_itemCount.Count--;
									}//if
								}//if
							}//foreach
						}//while
					}//if
					else
					{
						// With a single item the count is clamped to the cap.
						_itemCount.Count = _parentGroup.MaxItems;
					}//if
				}//if

				Mission mission = this._parentGroup.ParentBpSet.Mission;
				if (mission != null)
					mission.SetModified();
			}//set
		}//ItemCount

		public string GetFullName()
		{
			if (_itemCount != null)
				return _itemCount.Data.fullName;
			else
				return null;
		}//GetFullName

		public override string ToString()
		{
			if (_itemCount == null)
				return "0 x null";
			return string.Format("{0}x {1}", _itemCount.Count, _itemCount.Data.fullName);
		}//ToString
		#endregion

		#region IXmlObject Members

		public void SaveToXml(XmlElement node)
		{
			if (_itemCount != null)
			{
				node.AppendNode("FullName", _itemCount.Data.fullName);
				node.AppendNode("count", this.ItemCount);
			}//if
		}//SaveToXml

		public void LoadFromXml(XmlElement node)
		{
			throw new NotSupportedException();
		}//LoadFromXml

		#endregion

		public ACUnitData ItemData
		{
			// Throws for an item created without data.
			get { return _itemCount.Data; }
		}//Data

		public int ItemCountOriginal
		{
			get { return _countOriginal; }
			set { _countOriginal = value; }
		}//Count
	}//BpItem
}//MissionEditor.Objects
