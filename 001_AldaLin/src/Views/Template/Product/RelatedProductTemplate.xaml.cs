/*
 * Shows one related product and keeps a bindable reference to the parent product-detail view
 * model; tapping it makes the tapped product the app-wide current product, then asks that parent
 * to reload its view.
 */
using System;
using AldaLin.AppServices;
using AldaLin.Models;
using AldaLin.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;

namespace AldaLin.Views.Template.Product
{
	public partial class RelatedProductTemplate : ContentView
	{
		public static readonly BindableProperty ParentContextProperty = BindableProperty.Create("ParentContext", typeof(object), typeof(RelatedProductTemplate), null, BindingMode.OneWay, null, OnParentContextPropertyChanged, null, null, null);

		public RelatedProductTemplate()
		{
			InitializeComponent();
		}

		public object ParentContext
		{
			get { return GetValue(ParentContextProperty); }
			set { SetValue(ParentContextProperty, value); }
		}

		private static void OnParentContextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			if (newValue != oldValue && newValue != null)
				(bindable as RelatedProductTemplate).ParentContext = newValue;
		}

		private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
		{
			// The tapped element must be a PancakeView bound to a ProductsModel, or this cast
			// throws.
			var productFromRelatedRemplate = (ProductsModel)((PancakeView)sender).BindingContext;
			var parentVM = (ProductDetailViewModel)ParentContext;

			// Runs before the parent reinitializes, so the reload happens after the shared context
			// holds the tapped product.
			AldaLinApplicationContext.Instance.UpdateProductDetails(productFromRelatedRemplate);
			await parentVM.InitializeView();
		}
	}
}
