/*
 * Reacts to the list refresh button and to changes of category or country. Both selection handlers
 * look up their ids in the Categories and Countries tables and build the same participant/update
 * URL. They then stop any load in progress and navigate, waiting for the page. A category change
 * also records the category in Session, and a country change records its phone format and prefix
 * in Session.Cfg. Failures are logged with the position reached instead of being thrown.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using AngleSharp.Dom;
using Microsoft.Web.WebView2.Core;
using Sunny.UI;
using Z.ExtensionMethods;
using Obsalin.Shared;
using Newtonsoft.Json;
using System.Windows.Forms;
using StringHelper = Obsalin.Shared.StringHelper;


namespace Obsalin
{
    public partial class FrmAdpostInternational : FrmWithCallBack
    {
        private async void BtnRefreshList_Click(object sender, EventArgs e)
        {
            try
            {
                // Any exception from reloading the lists is logged under the form's title.
                await SetDataList();
            }
            catch (Exception ex)
            {
                AddLog(ex.Message, ThisForm.Text);
            }
        }

        private async void Category_SelectedIndexChanged(object sender, EventArgs e)
        {
            int position = 0;

            try
            {
                position++;
                Session.Category = Category.Text;

                position = 2;
                // An unknown or empty category gives "", so the URL then carries an empty
                // idCategory.
                var idCategory = GetCategoryId(Session.Category);

                var idCountry = GetCountryId(Country.Text);
                // For India the id is "in_(+91 ##### #####)_+91", and IdCountry takes the part
                // before the first "_".
                IdCountry = idCountry.SplitFirst("_");

                position = 3;
                var Url = UrlUtama + "?r=participant/update"
                                   + "&idCountry=" + IdCountry
                                   + "&idCategory=" + idCategory;

                position = 4;
                if (Browser != null)
                {
                    // Stops any load still running before the new page is requested and awaited.
                    Browser.WebView.Stop();
                    await Browser.NavigateAndWaitAsync(Url);
                }
            }
            catch (Exception ex)
            {
                var message = $"position:{position} | {ex.Message}";
                AddLog(message, ThisForm.Text);
            }
        }

        private async void Country_SelectedIndexChanged(object sender, EventArgs e)
        {
            int position = 0;

            try
            {
                position++;
                position = 2;
                var idCategory = GetCategoryId(Category.Text);
                var idCountry = GetCountryId(Country.Text);

                IdCountry = idCountry.SplitFirst("_");
                // For India, the prefix "+91" comes from after the last "_", and the format "+91
                // ##### #####" comes from between the brackets.
                var phoneInitial = idCountry.SplitLast("_");
                var phoneFormat = StringHelper.GetBetween(idCountry, "(", ")");
                Session.Cfg.PhoneFormat = phoneFormat;
                Session.Cfg.FilterPhoneInitial = phoneInitial;
                
                position = 3;
                var Url = UrlUtama + "?r=participant/update"
                                   + "&idCountry=" + IdCountry
                                   + "&idCategory=" + idCategory;

                position = 4;
                if (Browser != null)
                {
                    Browser.WebView.Stop();
                    await Browser.NavigateAndWaitAsync(Url);
                }
            }
            catch (Exception ex)
            {
                var message = $"position:{position} | {ex.Message}";
                AddLog(message, ThisForm.Text);
            }
        }
    }
}
