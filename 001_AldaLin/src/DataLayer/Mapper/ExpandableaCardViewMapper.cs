/*
 * Turns each lab-visit service model into a card view model for an expandable card list. For each
 * model it builds address and schedule info with local times, a list of visit info entries, a
 * video list and the participant state, then copies agenda items and completion flags. Start and
 * end times come from ConvertToLocalDateTime, which merges a date value with a separate time
 * value. Output keeps input order, one card per service model.
 */
using AldaLin.AppServices;
using AldaLin.DataLayer.ServiceModels;
using AldaLin.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace AldaLin.DataLayer.Mapper
{
   public class ExpandableaCardViewMapper
    {
        /// <summary>
        /// A null list throws at the foreach; an empty list yields an empty result.
        /// </summary>
        public List<ExpandableCardsviewModel> ExapandableViewMappingModel(List<ExpandableCardViewServiceModel> serviceModels)
        {
            List<ExpandableCardsviewModel> ExpandableCardsviewModels = new List<ExpandableCardsviewModel>();


            foreach (var serviceModel in serviceModels)
            {
                var cardModel = new ExpandableCardsviewModel();
                AddressInfoModel info = new AddressInfoModel();
                info.Address = serviceModel.Msite.Address;
                info.LabName = serviceModel.ProjectScopeDescription;
                // The request date supplies only its date part and the UTC form of the request
                // time supplies only its time of day; the merged value is then shifted to device
                // time.
                var startDateTime = ConvertToLocalDateTime(serviceModel.RequestStartDate, serviceModel.RequestStartTime.UtcDateTime);
                var endDateTime = ConvertToLocalDateTime(serviceModel.RequestEndDate, serviceModel.RequestEndTime.UtcDateTime);
                info.FullDateTime = startDateTime;
                // Display strings use the current culture with a 12-hour clock and AM/PM marker,
                // joined by " | ".
                info.SceduleDateTime = startDateTime.ToString("dd MMM, yyyy") + " | " + startDateTime.ToString("hh:mm tt");
                info.EndFullDateTime = endDateTime;
                info.EndDateTime = endDateTime.ToString("dd MMM, yyyy") + " | " + endDateTime.ToString("hh:mm tt");
                // Date and time fields all get the same full merged value; readers pick the part
                // they need.
                info.RequestStartDate = startDateTime;
                info.RequestStartTime = startDateTime;
                info.RequestEndDate = endDateTime;
                info.RequestEndTime = endDateTime;
                // Coordinates are copied only when non-empty, so empty strings leave the fields at
                // whatever AddressInfoModel starts with.
                if (!string.IsNullOrEmpty(serviceModel.Msite.Latitude))
                {
                    info.Latitude = serviceModel.Msite.Latitude;
                }
                if (!string.IsNullOrEmpty(serviceModel.Msite.Langitude))
                {
                    info.Longitude = serviceModel.Msite.Langitude;
                }
                cardModel.AddressInfo = info;
                info.UserName = serviceModel.ContactName;
                info.SiteLocation = serviceModel.Msite.SiteName;
                var visitInfo = new List<VisitInfoModel>();
                VisitInfoModel contactInfo = new VisitInfoModel();
                contactInfo.Header = "Contact Info";
                // Only present fields are added, each followed by a newline except the phone.
                // TrimEnd drops a trailing newline, so name and email alone give "name\nemail";
                // with none present the description is empty.
                string contactInfoDescription = "";
                if (!string.IsNullOrEmpty(serviceModel.OwnerName))
                {
                    contactInfoDescription += serviceModel.OwnerName + "\n";
                }
                if (!string.IsNullOrEmpty(serviceModel.OwnerEmail))
                {
                    contactInfoDescription += serviceModel.OwnerEmail + "\n";
                }
                if (!string.IsNullOrEmpty(serviceModel.OwnerPhone))
                {
                    contactInfoDescription += serviceModel.OwnerPhone;
                }
                contactInfo.Description = contactInfoDescription.TrimEnd('\n');
                visitInfo.Add(contactInfo);

                // Order on the card is contact first, then site mandatories, then lab mandatories;
                // entries without a name are skipped in both lists.
                if (serviceModel.Msite.SiteMandatories != null)
                {
                    foreach (var mandatory in serviceModel.Msite.SiteMandatories)
                    {
                        if (!string.IsNullOrEmpty(mandatory.MandatoryName))
                        {
                            VisitInfoModel laborInfo = new VisitInfoModel();
                            laborInfo.Header = mandatory.MandatoryName;
                            laborInfo.Description = mandatory.MandatoryDesc;
                            visitInfo.Add(laborInfo);
                        }
                    }
                }
                if (serviceModel.LabMandatories != null)
                {
                    foreach (Mandatory mandatory in serviceModel.LabMandatories)
                    {
                        if (!string.IsNullOrEmpty(mandatory.MandatoryName))
                        {
                            VisitInfoModel laborInfo = new VisitInfoModel();
                            laborInfo.Header = mandatory.MandatoryName;
                            laborInfo.Description = mandatory.MandatoryDesc;
                            visitInfo.Add(laborInfo);
                        }
                    }
                }
                cardModel.VisitInfos = visitInfo;
                var videos = new List<VideoModel>();
                // Null and empty video lists both skip this block, leaving only the trailing
                // prompt entry added below.
                if (serviceModel.AldalinVideoRepList != null && serviceModel.AldalinVideoRepList.Count != 0)
                {
                    foreach (AldalinVideoRepList videoRepList in serviceModel.AldalinVideoRepList)
                    {
                        VideoModel videoModel = new VideoModel();
                        videoModel.VideoId = videoRepList.VideoId;
                        videoModel.url = videoRepList.VedioUrl;
                        // Any Type containing "Pre-Requisite" is labelled introductory; every
                        // other Type, including unknown ones, becomes a safety entry.
                        videoModel.Name = videoRepList.Type.Contains("Pre-Requisite") ? "Introductory Information" : "Safety Information";
                        // The check is case-sensitive, so "Yes" marks the video mandatory while
                        // "yes" does not.
                        videoModel.IsMandatory = videoRepList.Mandatory.Contains("Yes") ? true : false;
                        videoModel.VideoStatus = videoRepList.VideoStatus;
                        // Safety videos go to the front one by one, so they end up in reverse
                        // input order ahead of introductory ones, which keep input order. Inputs
                        // A, B safety and C introductory give B, A, C.
                        if (videoModel.Name.Equals("Safety Information"))
                        {
                            videos.Insert(0, videoModel);
                        }
                        else
                        {
                            videos.Add(videoModel);
                        }
                    }
                }
                // An entry with no url is always appended last, so Videos is never empty even when
                // the service sends no videos.
                VideoModel videoModeltext = new VideoModel()
                {
                    url = null,
                    Name = "Please Read Below Information Before Your Visit"
                };
                videos.Add(videoModeltext);

                // FirstOrDefault handles an empty participant list, leaving User unset; only the
                // first participant is used.
                if (serviceModel.AldalinReqPartList.FirstOrDefault() != null)
                {
                    cardModel.User = serviceModel.AldalinReqPartList[0];
                }
                // The comparison lowercases both sides, so "checked-in" and "CHECKED-IN" both
                // count; a missing user or empty status means not checked in.
                if (!string.IsNullOrEmpty(cardModel.User?.Status) && cardModel.User.Status.ToLower().Equals("Checked-IN".ToLower()))
                {
                    cardModel.IsCheckedIn = true;
                }
                else
                {
                    cardModel.IsCheckedIn = false;
                }
                cardModel.Videos = videos;
                cardModel.AgendaList = serviceModel.AgendaList;
                // All is used only to visit every item; the lambda always returns true, so no item
                // is skipped. The display date comes from the raw RequestStartDate, not the
                // local-converted start.
                cardModel.AgendaList.All(c =>
                {
                    c.DateToDisplay = serviceModel.RequestStartDate.ToString("dd MMM, yyyy");
                    return true;
                });
                cardModel.MandatoryVideosCompletedStatus = serviceModel.MandatoryVideosCompletedStatus;
                cardModel.IsPrevistCheckCompleted = serviceModel.IsPrevistCheckCompleted;
                cardModel.LabRequestId = serviceModel.LabRequestId;

                ExpandableCardsviewModels.Add(cardModel);
            }

            return ExpandableCardsviewModels;
        }

        private DateTime ConvertToLocalDateTime(DateTime datevalue, DateTime timevalue)
        {
            // Adding the time keeps datevalue's Kind: a Local value comes back unchanged, while
            // Utc or Unspecified ones are shifted by the device offset, so 09:30 becomes 11:30 on
            // a device at UTC+2.
            return (datevalue.Date + timevalue.TimeOfDay).ToLocalTime();
        }
    }
}
