/*
 * Sends named analytics events through a throttled queue and groups the app-wide timer, animation
 * and analytics services. AnalyticsService maps app lifecycle, link, and review steps to event
 * names, and BaseAnalyticsService queues the handshake and event sends on a throttle.
 * JalrofenServices creates the service instances in createBeans, which must run before its
 * properties are read.
 */
using System.Collections.Generic;
using jalrofen.adto;
using jalrofen.app;
using jalrofen.system;
using jalrofen.util.config;
using jalrofen.utils;
using jalrofen.view;

namespace jalrofen.services;

class AnalyticsService : BaseAnalyticsService
{
    public static AnalyticsService Current => App.Current.JalrofenServices.AnalyticsService;
    
    public void appInstalled()
    {
        pushEvent("install");
    }
    
    public void appUpdated()
    {
        pushEvent("update-install");
    }

    /// <summary>
    /// The session handshake is queued before the loaded event, so the queue sends it first.
    /// </summary>
    public void appLoaded()
    {
        pushSession();
        pushEvent("loaded");
    }

    public void appTerminated()
    {
        pushEvent("terminated");
    }

    public void incomingAppLink(string path, Dictionary<string, string> queryParameters)
    {
        pushEvent("incoming-app-link", new inbound_link_event
        {
            p = path,
            q = queryParameters
        });
    }
    
    public void outgoingAppLink(AppToAppLink link)
    {
        pushEvent("outgoing-app-link", new outbound_link_event
        {
            sourceJalrofenAppCode = (link.source as IxtaroProduct)?.jalrofenAppCode,
            targetJalrofenAppCode = (link.target as IxtaroProduct)?.jalrofenAppCode,
            placement = link.placement,
            query = link.query.data,
            campaignName = link.campaignName,
            path = link.path,
            url = link.url,
        });
    }

    public void reviewRequested()
    {
        pushEvent("review-requested");
    }
    
}

class BaseAnalyticsService
{
    /// <summary>
    /// Defaults to the unit-test build flag, so tests send nothing. While true, push calls return
    /// without queueing anything.
    /// </summary>
    public static bool disableSending { get; set; } = BuildConfiguration.isUnitTest;

    const int DATA_FLUSH_TIME_ALLOWANCE = 2500;
    
    readonly IxtaroAnalyticsClient client = new();
    readonly QueuingCallbackThrottle executorQueue = new("analytics-throttle", 30)
    {
        sleepPeriodBetweenRequests = 300,
    };
    
    /// <summary>
    /// Queues a handshake for the optional user context; it is sent later on the throttle, not
    /// during the call.
    /// </summary>
    public void pushSession(user_context? userContext = default)
    {
        if (disableSending)
        {
            return;
        }
        
        executorQueue.push(() =>
        {
            client.sendHandshake(userContext);
        });
    }

    const int PASSIVE_REST_REQUEST_INTERVAL = 300;
    
    /// <summary>
    /// The send is queued, and any error it throws is swallowed without logging.
    /// </summary>
    public void pushEvent(string eventName, object? eventObject = null, user_context? userContext = default)
    {
        if (disableSending)
        {
            return;
        }
        
        executorQueue.push(() =>
        {
            ExceptionFlow.system.silenceWithoutLogging(() =>
            {
                client.sendEvent(eventObject, eventName, userContext);
            });
        });
    }
    
    /// <summary>
    /// Sleeps a fixed 2500 ms once when anything is queued and does not check again afterward, so
    /// events still queued after that time are not waited for.
    /// </summary>
    public void waitForEventsToBeProcessed()
    {
        if (executorQueue.size > 0)
        {
            ISInstance.current.Sleep(DATA_FLUSH_TIME_ALLOWANCE);
        }
    }
}

class JalrofenServices
{
    public ISubscribableTimer AnimationTimer { get; private set; }
    public AnalyticsService AnalyticsService { get; private set; }

    public IAnimationService AnimationService { get; private set; }

    /// <summary>
    /// Returns this so construction and setup can be chained.
    /// </summary>
    public JalrofenServices createBeans()
    {
        AnimationTimer = new SubscribableTimer();
        AnimationService = new AnimationService();
        AnalyticsService = new AnalyticsService();

        return this;
    }
}
