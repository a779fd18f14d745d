/* Stand-in for @wppconnect/wa-js (window.WPP), which runs only inside the real web client:
   the WPP functions the program uses, computed from window.__account (index.html); changes go to window.__record. */
(function () {
  var page = window, handlers = {}, activeChatId = null, messageCounter = 0;
  function account() { return page.__account; }
  function resolved(value) { return Promise.resolve(value); }
  function rejected(message) { return Promise.reject(new Error(message)); }
  function serializedId(id) { id = String(id && id._serialized || id); return id.indexOf('@') < 0 ? id.replace(/\D/g, '') + '@c.us' : id; }
  function widOf(id) { var serialized = serializedId(id), at = serialized.indexOf('@'); return { server: serialized.slice(at + 1), user: serialized.slice(0, at), _serialized: serialized }; }
  function myId() { return account().me + '@c.us'; }
  function findById(list, id) { id = serializedId(id); return (list || []).filter(function (item) { return item.id == id; })[0]; }
  function findChat(id) { return findById(account().chats, id); }
  function findGroup(id) { return findById(account().groups, id); }
  function findContact(id) { return findById(account().contacts, id); }
  function isOnNetwork(id) { var user = widOf(id).user; return user == account().me || (account().onNetwork || []).indexOf(user) >= 0; }
  function messagesOf(chat) { return chat.messages || (chat.messages = []); }
  function contains(list, item) { return (list || []).indexOf(item) >= 0; }
  function isGroupId(id) { return /@g\.us$/.test(id); }
  function record(entry) { page.__record(entry); }
  function render() { if (page.__render) page.__render(); }
  function notifyHandlers(event, payload) { (handlers[event] || []).slice().forEach(function (handler) { try { handler(payload); } catch (error) { } }); }
  // message model: plain JSON with string ids, plus the internal key wa-js exposes
  function messageModel(message) {
    var fromMe = !!message.fromMe, model = { id: message.id, type: message.type || 'chat', body: message.body || '', from: message.from, to: message.to, author: message.author || null, fromMe: fromMe, t: message.t, notifyName: message.notifyName || '' }, key;
    for (key in message) if (!(key in model)) model[key] = message[key];
    model.__x_id = { fromMe: fromMe, remote: fromMe ? message.to : message.from, id: String(message.id).split('_').pop(), _serialized: message.id };
    return model;
  }
  function chatModel(chat) {
    if (!chat) return undefined;
    var wid = widOf(chat.id), group = findGroup(chat.id), contact = findContact(chat.id), messages = messagesOf(chat), model = { id: wid, __x_id: wid, name: chat.name || (group || contact || wid).name || wid.user, isGroup: isGroupId(chat.id), unreadCount: chat.unreadCount || 0, archive: !!chat.archived, labels: (chat.labels || []).slice(), t: messages.length ? messages[messages.length - 1].t : 0, isBusiness: !!(contact && contact.isBusiness), isMyContact: !!(contact && contact.isMyContact), lastReceivedKey: messages.length ? messageModel(messages[messages.length - 1]).__x_id : undefined };
    if (group) model.groupMetadata = { id: wid, subject: group.name, announce: !!group.announce, participants: group.participants.map(function (participant) { return { id: widOf(participant), isAdmin: contains(group.admins, participant) }; }) };
    return model;
  }
  function contactModel(contact) { var wid = widOf(contact.id); return { id: wid, __x_id: wid, name: contact.name || '', pushname: contact.pushname || contact.name || '', isMyContact: !!contact.isMyContact, isBusiness: !!contact.isBusiness, verifiedLevel: contact.verified ? 2 : 0, isUser: true, isGroup: false }; }
  // the chat of id, created when the id can have one (a group of the account or a number on the network)
  function ensureChat(id) {
    id = serializedId(id); var chat = findChat(id), group = findGroup(id);
    if (!chat && (group || isOnNetwork(id))) { chat = { id: id, name: (group || findContact(id) || widOf(id)).name || widOf(id).user, unreadCount: 0, archived: false, labels: [], messages: [] }; account().chats.push(chat); }
    return chat;
  }
  function sendMessage(to, type, body, options, extra, kind) {
    var chat = ensureChat(to), key;
    if (!chat) return rejected('Chat not found: ' + to);
    var message = { id: 'true_' + chat.id + '_3EB0' + (Date.now() * 100 + messageCounter++ % 100).toString(16).toUpperCase(), from: myId(), to: chat.id, fromMe: true, type: type, body: body, t: Math.floor(Date.now() / 1000) },
      entry = { kind: kind || 'send', to: chat.id, id: message.id, type: type, body: body };
    for (key in extra) message[key] = entry[key] = extra[key];
    for (key in options) if (!(key in entry)) entry[key] = options[key];
    record(entry); page.__arrive(message);
    return resolved({ id: message.id, ack: 1 });
  }
  function groupByInvite(code) { code = String(code).split('/').pop(); return (account().groups || []).filter(function (group) { return group.inviteCode && group.inviteCode == code; })[0]; }
  function removeFromGroup(group, participant) { [group.participants, group.admins || []].forEach(function (list) { if (contains(list, participant)) list.splice(list.indexOf(participant), 1); }); }
  function findActiveChat() { var id = 'activeChat' in account() ? account().activeChat : activeChatId; return id ? findChat(id) : undefined; }
  var chatListFilters = {
    unread: function (chat) { return chat.unreadCount > 0; }, group: function (chat) { return isGroupId(chat.id); }, personal: function (chat) { return /@c\.us$/.test(chat.id); },
    contact: function (chat) { var contact = findContact(chat.id); return !!(contact && contact.isMyContact); }, non_contact: function (chat) { var contact = findContact(chat.id); return /@c\.us$/.test(chat.id) && !(contact && contact.isMyContact); },
    business: function (chat) { var contact = findContact(chat.id); return !!(contact && contact.isBusiness); }, broadcast: function (chat) { return /@broadcast$/.test(chat.id); }
  };

  page.WPP = {
    isReady: true, isFullReady: true, webpack: { isReady: true, isFullReady: true },
    on: function (event, handler) { (handlers[event] = handlers[event] || []).push(handler); },
    off: function (event, handler) { var list = handlers[event] || []; if (contains(list, handler)) list.splice(list.indexOf(handler), 1); },
    // test hook used by the page: raise an event with a page object (message or chat)
    __emit: function (event, payload) {
      if (event == 'chat.active_chat') { activeChatId = payload ? serializedId(payload.id) : null; payload = payload ? chatModel(findChat(payload.id) || payload) : null; }
      if (event == 'chat.new_message') payload = messageModel(payload);
      notifyHandlers(event, payload);
    },
    conn: {
      getMyUserId: function () { return widOf(myId()); },
      isAuthenticated: function () { return true; },
      isMainReady: function () { return true; }
    },
    profile: { isBusiness: function () { return !!account().isBusiness; } },
    chat: {
      list: function (options) {
        options = options || {};
        return resolved(account().chats.filter(function (chat) {
          return !(options.onlyGroups && !isGroupId(chat.id) || options.onlyUsers && isGroupId(chat.id) || options.onlyWithUnreadMessage && !chat.unreadCount ||
            options.withLabels && !(chat.labels || []).some(function (label) { return contains(options.withLabels, label); }));
        }).map(chatModel));
      },
      get: function (id) { return chatModel(findChat(id)); },
      find: function (id) { var chat = ensureChat(id); return chat ? resolved(chatModel(chat)) : rejected('Chat not found: ' + id); },
      getActiveChat: function () { return chatModel(findActiveChat()); },
      getMessages: function (id, options) { var chat = findChat(id), count = options && options.count; if (!chat) return rejected('Chat not found: ' + id); var messages = messagesOf(chat).map(messageModel); return resolved(count > 0 ? messages.slice(-count) : messages); },
      sendTextMessage: function (to, text, options) { return sendMessage(to, 'chat', String(text), options || {}); },
      sendFileMessage: function (to, data, options) {
        options = options || {};
        var mimetype = (/^data:([^;,]+)/.exec(data) || [])[1] || 'application/octet-stream', type = options.type && options.type != 'auto-detect' ? options.type : (/^(image|video|audio)\//.exec(mimetype) || [0, 'document'])[1];
        return sendMessage(to, type, options.caption || '', options, { caption: options.caption || '', filename: options.filename || '', mimetype: mimetype });
      },
      sendVCardContactMessage: function (to, contactCard) { return sendMessage(to, 'vcard', contactCard.name || '', {}, { vcard: { id: serializedId(contactCard.id || contactCard), name: contactCard.name || '' } }); },
      sendLocationMessage: function (to, location) { return sendMessage(to, 'location', location.name || '', {}, { lat: location.lat, lng: location.lng, address: location.address || '', url: location.url || '' }); },
      sendListMessage: function (to, options) { return sendMessage(to, 'list', options.description || '', options); },
      forwardMessage: function (to, messageId) {
        var source, extra = { isForwarded: true, msgId: messageId = String(messageId && messageId._serialized || messageId) };
        account().chats.forEach(function (chat) { messagesOf(chat).forEach(function (message) { if (message.id == messageId) source = message; }); });
        if (!source) return rejected('Message not found: ' + messageId);
        ['caption', 'filename', 'mimetype'].forEach(function (key) { if (source[key]) extra[key] = source[key]; });
        return sendMessage(to, source.type || 'chat', source.body || '', {}, extra, 'forward').then(function () { return true; });
      },
      markIsRead: function (id) { var chat = findChat(id); if (!chat) return rejected('Chat not found: ' + id); chat.unreadCount = 0; return resolved({ wid: widOf(id), unreadCount: 0 }); },
      markIsComposing: function (id) { return findChat(id) ? resolved() : rejected('Chat not found: ' + id); },
      openChatBottom: function (id) { var chat = ensureChat(id); if (!chat) return rejected('Chat not found: ' + id); page.__openChat(chat.id); return resolved(true); },
      setInputText: function (text, id) {
        var activeChat = findActiveChat(), editor;
        if (id && (!activeChat || activeChat.id != serializedId(id))) { if (!ensureChat(id)) return rejected('Chat not found: ' + id); page.__openChat(serializedId(id)); }
        editor = document.querySelector('#main footer [contenteditable], #main footer textarea');
        if (!editor) return rejected('No chat open');
        if (editor.tagName == 'TEXTAREA') editor.value = text; else editor.textContent = text;
        return resolved(true);
      },
      'delete': function (id) {
        var chat = findChat(id); if (!chat) return rejected('Chat not found: ' + id);
        account().chats.splice(account().chats.indexOf(chat), 1); record({ kind: 'delete', chat: chat.id }); render();
        return resolved({ wid: widOf(chat.id), status: 200 });
      },
      deleteMessage: function (id, messageIds, media, revoke) {
        var chat = findChat(id), messages; if (!chat) return rejected('Chat not found: ' + id);
        messages = messagesOf(chat); messageIds = [].concat(messageIds);
        var results = messageIds.map(function (messageId) {
          var message = messages.filter(function (candidate) { return candidate.id == messageId || String(candidate.id).split('_').pop() == messageId; })[0];
          if (message && revoke) { message.type = 'revoked'; message.body = ''; } else if (message) messages.splice(messages.indexOf(message), 1);
          return { id: messageId, isDeleted: !!message, isRevoked: !!(message && revoke) };
        });
        record({ kind: 'delete', chat: chat.id, ids: messageIds, revoke: !!revoke }); render();
        return resolved(results);
      },
      setChatList: function (listType, selectedIds) {
        selectedIds = [].concat(selectedIds || []);
        var predicate = chatListFilters[listType] || (listType == 'labels' ? function (chat) { return (chat.labels || []).some(function (label) { return contains(selectedIds, label); }); } : listType == 'custom' ? function (chat) { return contains(selectedIds, chat.id); } : null);
        page.__chatFilter = predicate ? account().chats.filter(predicate).map(function (chat) { return chat.id; }) : null;
        render();
        return resolved(listType);
      }
    },
    contact: {
      list: function (options) { options = options || {}; return resolved((account().contacts || []).filter(function (contact) { return !options.onlyMyContacts || contact.isMyContact; }).map(contactModel)); },
      get: function (id) { var contact = findContact(id); return contact ? contactModel(contact) : undefined; },
      queryExists: function (id) { var contact = findContact(id); return resolved(isOnNetwork(id) ? { wid: widOf(id), biz: !!(contact && contact.isBusiness) } : null); },
      getBusinessProfile: function (id) {
        var contact = findContact(id), profile = contact && contact.isBusiness ? contact.businessProfile || {} : null;
        return resolved(profile && { id: widOf(id), description: profile.description || '', email: profile.email || '', website: [].concat(profile.website || []).map(function (url) { return { url: url }; }), address: profile.address || '', categories: profile.category ? [{ localized_display_name: profile.category }] : [] });
      }
    },
    group: {
      getAllGroups: function () { return resolved((account().groups || []).map(function (group) { return chatModel(findChat(group.id) || { id: group.id }); })); },
      getParticipants: function (id) { var group = findGroup(id); return group ? resolved(chatModel({ id: group.id }).groupMetadata.participants) : rejected('Group not found: ' + id); },
      iAmAdmin: function (id) { var group = findGroup(id); return resolved(!!group && contains(group.admins, myId())); },
      iAmMember: function (id) { var group = findGroup(id); return resolved(!!group && contains(group.participants, myId())); },
      leave: function (id) {
        var group = findGroup(id); if (!group || !contains(group.participants, myId())) return rejected('Not a member: ' + id);
        removeFromGroup(group, myId()); record({ kind: 'leave', group: group.id }); render();
        return resolved();
      },
      removeParticipants: function (id, participants) {
        var group = findGroup(id), results = {}; if (!group) return rejected('Group not found: ' + id);
        participants = [].concat(participants).map(serializedId);
        participants.forEach(function (participant) { results[participant] = { code: contains(group.participants, participant) ? 200 : 404 }; removeFromGroup(group, participant); });
        record({ kind: 'remove', group: group.id, participants: participants }); render();
        return resolved(results);
      },
      join: function (code) {
        var group = groupByInvite(code); if (!group) return rejected('Invalid invite code');
        if (!contains(group.participants, myId())) group.participants.push(myId());
        ensureChat(group.id); record({ kind: 'join', group: group.id, inviteCode: group.inviteCode }); render();
        return resolved({ id: widOf(group.id) });
      },
      getGroupInfoFromInviteCode: function (code) {
        var group = groupByInvite(code); if (!group) return rejected('Invalid invite code');
        return resolved({ id: widOf(group.id), subject: group.name, size: group.participants.length, announce: !!group.announce, participants: group.participants.map(function (participant) { return { id: widOf(participant) }; }) });
      }
    },
    labels: {
      getAllLabels: function () {
        if (!account().isBusiness) return rejected('Labels need a business account');
        return resolved((account().labels || []).map(function (label) {
          return { id: label.id, name: label.name, hexColor: label.color, count: account().chats.filter(function (chat) { return contains(chat.labels, label.id); }).length };
        }));
      }
    }
  };
})();
